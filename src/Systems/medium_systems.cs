using System;
using System.Collections.Generic;
using System.Linq;
using Rage;
using LSPD_First_Response.Mod.API;
using BCJusticeFramework.Core;
using BCJusticeFramework.Integration;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;

namespace BCJusticeFramework.Systems
{
    public sealed class AITrafficStopWorldSystem
    {
        private readonly BCJFSettings _settings;
        private readonly BCJFLogger _log;
        private readonly DatabaseService _db;
        private readonly RadioSystem _radio;
        private readonly AIAutomationSystem _automation;
        private readonly List<Scene> _scenes = new List<Scene>();

        private sealed class Scene
        {
            public string CivilianId;
            public Ped Officer;
            public Ped Suspect;
            public Vehicle PoliceVehicle;
            public Vehicle SuspectVehicle;
            public DateTime Created;
        }

        public AITrafficStopWorldSystem(BCJFSettings settings, BCJFLogger log, DatabaseService db, RadioSystem radio, AIAutomationSystem automation)
        {
            _settings = settings;
            _log = log;
            _db = db;
            _radio = radio;
            _automation = automation;
        }

        public void Tick()
        {
            try
            {
                CleanupExpiredScenes();
            }
            catch (Exception ex)
            {
                _log.Warn("AI world scene cleanup failed: " + ex.Message);
            }
        }

        public void TrySpawnTrafficStopScene(CivilianProfile civ)
        {
            // When world scenes are off or there is no profile, only the data-side stop runs. A
            // null profile is still passed through, so whatever RunAITrafficStop does with null
            // applies here.
            if (!_settings.AI.EnableAIWorldScenes || civ == null)
            {
                _automation.RunAITrafficStop(civ);
                return;
            }

            try
            {
                Ped player = Game.LocalPlayer.Character;
                if (player == null || !player.Exists())
                {
                    _automation.RunAITrafficStop(civ);
                    return;
                }

                // The target point is 80 to 140 units in front of the player, so the staged stop
                // shows up ahead of them rather than on top of them.
                Vector3 target = player.Position + player.ForwardVector * RandomUtil.Next(80, 140);
                Vector3 spawn = World.GetNextPositionOnStreet(target);
                float heading = player.Heading;

                Vehicle policeVeh = new Vehicle("police", spawn, heading);
                // The suspect car is placed 8 units along the police car's forward vector, so the
                // police car sits behind it facing the same way.
                Vehicle suspectVeh = new Vehicle("asea", spawn + policeVeh.ForwardVector * 8.0f, heading);
                Ped officer = new Ped("s_m_y_cop_01", spawn + policeVeh.RightVector * 2.0f, heading);
                // The suspect faces the opposite way from the officer, so the two peds look toward
                // each other.
                Ped suspect = new Ped("a_m_y_business_01", suspectVeh.Position + suspectVeh.RightVector * 2.0f, heading + 180.0f);

                // Each entity is made persistent only if it was really created, so the game does
                // not remove scene props before CleanupExpiredScenes deletes them.
                if (policeVeh.Exists()) policeVeh.IsPersistent = true;
                if (suspectVeh.Exists()) suspectVeh.IsPersistent = true;
                if (officer.Exists()) officer.IsPersistent = true;
                if (suspect.Exists()) suspect.IsPersistent = true;

                _scenes.Add(new Scene
                {
                    CivilianId = civ.Id,
                    Officer = officer,
                    Suspect = suspect,
                    PoliceVehicle = policeVeh,
                    SuspectVehicle = suspectVeh,
                    Created = DateTime.Now
                });

                _radio.Push("AI unit is conducting a visible roadside traffic stop nearby.");
                // The data-side stop runs on every path, whether or not the visible scene spawns,
                // so the record outcome never depends on the world props.
                _automation.RunAITrafficStop(civ);
            }
            catch (Exception ex)
            {
                // If anything in the spawn fails partway, the data-side stop still runs. Any
                // entities already created are not in _scenes, so cleanup will not delete them.
                _log.Warn("AI world scene spawn failed, using data-only AI stop: " + ex.Message);
                _automation.RunAITrafficStop(civ);
            }
        }

        private void CleanupExpiredScenes()
        {
            // Scenes live for at least 30 seconds, even when the setting is lower or zero; for
            // example, a setting of 10 still keeps props for 30 seconds.
            int max = Math.Max(30, _settings.AI.AIWorldSceneSeconds);
            // Walking backward lets RemoveAt drop the current entry without skipping the next one.
            for (int i = _scenes.Count - 1; i >= 0; i--)
            {
                if ((DateTime.Now - _scenes[i].Created).TotalSeconds < max)
                    continue;

                DeleteScene(_scenes[i]);
                _scenes.RemoveAt(i);
            }
        }

        private void DeleteScene(Scene scene)
        {
            // Each delete has its own guard, so one failing or vanished entity does not stop the
            // others from being removed.
            try { if (scene.Officer != null && scene.Officer.Exists()) scene.Officer.Delete(); } catch { }
            try { if (scene.Suspect != null && scene.Suspect.Exists()) scene.Suspect.Delete(); } catch { }
            try { if (scene.PoliceVehicle != null && scene.PoliceVehicle.Exists()) scene.PoliceVehicle.Delete(); } catch { }
            try { if (scene.SuspectVehicle != null && scene.SuspectVehicle.Exists()) scene.SuspectVehicle.Delete(); } catch { }
        }
    }

    public sealed class ArrestDetectionSystem
    {
        private readonly BCJFSettings _settings;
        private readonly BCJFLogger _log;
        private readonly DatabaseService _db;
        private readonly RadioSystem _radio;
        private readonly JailSystem _jail;
        /// <summary>
        /// Each ped is handled only once for as long as this instance lives, even if it stays
        /// arrested over many ticks.
        /// </summary>
        private readonly HashSet<Ped> _processedArrests = new HashSet<Ped>();
        /// <summary>
        /// Caches the profile per ped, so the same ped keeps one identity across lookups.
        /// </summary>
        private readonly Dictionary<Ped, CivilianProfile> _pedProfiles = new Dictionary<Ped, CivilianProfile>();

        public CivilianProfile LastArrestedCivilian { get; private set; }
        public Ped LastArrestedPed { get; private set; }

        public ArrestDetectionSystem(BCJFSettings settings, BCJFLogger log, DatabaseService db, RadioSystem radio)
            : this(settings, log, db, radio, null)
        {
        }

        public ArrestDetectionSystem(BCJFSettings settings, BCJFLogger log, DatabaseService db, RadioSystem radio, JailSystem jail)
        {
            _settings = settings;
            _log = log;
            _db = db;
            _radio = radio;
            _jail = jail;
        }

        public void Tick()
        {
            if (!_settings.Systems.EnableArrestReports) return;
            try
            {
                foreach (Ped ped in World.GetAllPeds())
                {
                    if (ped == null || !ped.Exists() || _processedArrests.Contains(ped)) continue;
                    if (Functions.IsPedArrested(ped))
                    {
                        // The ped is marked before the handler runs, so if the handler throws, it
                        // is not handled again on the next tick.
                        _processedArrests.Add(ped);
                        LastArrestedPed = ped;
                        OnPedArrested(GetOrCreateProfileForPed(ped), false);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Warn("[ArrestDetectionSystem] " + ex.Message);
            }
        }

        private CivilianProfile GetOrCreateProfileForPed(Ped ped)
        {
            // A missing or despawned ped gets a fresh random civilian, and that civilian is not
            // cached.
            if (ped == null || !ped.Exists()) return _db.CreateRandomCivilian();
            if (_pedProfiles.ContainsKey(ped)) return _pedProfiles[ped];

            string first = ped.IsMale ? NameGenerator.MaleFirst() : NameGenerator.FemaleFirst();
            // The first name follows the ped's sex. Whether two peds with the same generated name
            // share one profile depends on GetOrCreateCivilian.
            var civ = _db.GetOrCreateCivilian(first, NameGenerator.Last());
            _pedProfiles[ped] = civ;
            return civ;
        }

        public void OnPedArrested(CivilianProfile civ, bool aiOfficer)
        {
            if (civ == null) return;
            LastArrestedCivilian = civ;
            // The prisoner handoff is skipped when the short constructor was used, because _jail
            // is null then.
            if (_jail != null) _jail.SetActivePrisoner(LastArrestedCivilian, LastArrestedPed);
            _radio.Push((aiOfficer ? "AI officer" : "Player") + " arrested " + LastArrestedCivilian.FullName + ". Booking prisoner is ready.");
            _log.Info("Arrest recorded for " + LastArrestedCivilian.FullName);
        }

        public void OnPedArrested(string first, string last, bool aiOfficer)
        {
            // A civilian known only by name has no ped, so the jail receives none.
            LastArrestedPed = null;
            OnPedArrested(_db.GetOrCreateCivilian(first, last), aiOfficer);
        }
    }

    public sealed class BackupSystem
    {
        private readonly BCJFSettings _settings;
        private readonly BCJFLogger _log;
        private readonly RadioSystem _radio;
        private int _activeResponders;

        public BackupSystem(BCJFSettings settings, BCJFLogger log, RadioSystem radio)
        {
            _settings = settings;
            _log = log;
            _radio = radio;
        }

        public void Tick()
        {
            // About 1% of ticks free one responder. A busy unit is released at random, not on a
            // timer.
            if (_activeResponders > 0 && RandomUtil.Chance(1)) _activeResponders--;
        }

        public void RequestBackup(string type, bool requestedByAI)
        {
            // Units free = max setting minus active units, clamped at zero. For example, a max of
            // 3 with 3 active gives 0, so the request is refused.
            int cap = Math.Max(0, _settings.AI.MaxBackupResponders - _activeResponders);
            if (cap <= 0)
            {
                _radio.Push("No units currently available for " + type + ".");
                return;
            }

            _activeResponders++;
            _radio.Push((requestedByAI ? "AI unit" : "Player") + " requesting " + type + ". One nearby unit is responding.");
        }
    }

    public sealed class CourtSystem
    {
        private readonly BCJFSettings _settings;
        private readonly BCJFLogger _log;
        private readonly DatabaseService _db;
        private readonly RadioSystem _radio;
        private static readonly string[] Judges = { "Judge Holder", "Judge McKenzie", "Judge Carson", "Judge Davis", "Judge Whitfield", "Judge Stone" };
        private static readonly string[] Pleas = { "Not Guilty", "Guilty", "No Contest", "Plea Agreement Requested" };
        private static readonly string[] Defenders = { "Public Defender Assigned", "Private Counsel Listed", "Self-Represented", "Counsel Pending" };

        public CourtSystem(BCJFSettings settings, BCJFLogger log, DatabaseService db, RadioSystem radio)
        {
            _settings = settings;
            _log = log;
            _db = db;
            _radio = radio;
        }

        public void Tick()
        {
            if (!_settings.Systems.EnableCourtSystem) return;
            // ToList takes a snapshot, so FinalizeCase can change a case's Status while the loop
            // runs. Only Pending and Scheduled cases are checked, and a finalized case is never
            // picked up again.
            foreach (var c in _db.Court.Cases.Where(x => (x.Status == "Pending" || x.Status == "Scheduled")).ToList())
            {
                // The review delay counts from Created, not from HearingDate.
                if ((DateTime.Now - c.Created).TotalSeconds < _settings.Court.ReviewSeconds) continue;
                FinalizeCase(c);
            }
        }

        public void SubmitArrestReportToCourt(string civilianId, string officerId, ArrestRecord report)
        {
            // The hearing time is only for display. Finalization runs on the ReviewSeconds timer.
            DateTime hearing = DateTime.Now.AddHours(RandomUtil.Next(6, 72));
            var c = new CourtCase
            {
                Id = Guid.NewGuid().ToString("N"),
                CivilianId = civilianId,
                OfficerId = officerId,
                ArrestReport = report,
                Status = "Scheduled",
                JudgeName = RandomUtil.Pick(Judges),
                HearingDate = hearing,
                CourtDateText = hearing.ToString("yyyy-MM-dd HH:mm"),
                Plea = RandomUtil.Pick(Pleas),
                PublicDefender = RandomUtil.Pick(Defenders),
                BailAmount = CalculateBail(report),
                BailStatus = "Pending",
                AppealStatus = "None",
                Continuances = RandomUtil.Chance(15) ? 1 : 0,
                JudgeNotes = "Case filed and awaiting first appearance."
            };
            _db.AddCourtCase(c);
            BCJFApi.RaiseCourtCaseCreated(c);
            var civ = _db.GetById(civilianId);
            if (civ != null) civ.CourtCases.Add(c);
            _radio.Push("Court case scheduled with " + c.JudgeName + ".");
            // The change is only marked dirty here; saving is left to the database service.
            _db.MarkDirty();
        }

        private int CalculateBail(ArrestRecord report)
        {
            // A report that is null or has no charges gets a random bail of 250 to 1499. A report
            // whose Charges is null would throw here.
            if (report == null || report.Charges.Count == 0) return RandomUtil.Next(250, 1500);
            int fines = report.Charges.Sum(c => c.Fine);
            // Bail = fine total times 1 to 3, at least 500 and at most 100000. For example, fines
            // of 300 times 2 give 600; fines of 100 times 1 give 500.
            int bail = Math.Max(500, fines * RandomUtil.Next(1, 4));
            return Math.Min(bail, 100000);
        }

        private void FinalizeCase(CourtCase c)
        {
            var civ = _db.GetById(c.CivilianId);
            // The failure-to-appear roll is made before the verdict and ends the case without a
            // verdict, fine or jail time.
            bool failedToAppear = RandomUtil.Chance(_settings.Court.FailureToAppearChance);
            if (failedToAppear)
            {
                c.Status = "Finalized";
                c.Verdict = "Failure To Appear";
                c.JudgeNotes = c.JudgeName + " entered failure to appear. Bench warrant issued.";
                c.Finalized = DateTime.Now;
                c.LicenseAction = "Possible Suspension";
                c.BailStatus = "Forfeited";
                c.AppealStatus = "Not Available";
                if (civ != null)
                {
                    civ.Warrants.Add(new WarrantRecord { Name = "Bench Warrant", Reason = "Failure to Appear in Court", Status = "Active" });
                }
                _radio.Push("Court update: Failure to appear. Bench warrant issued.");
                _db.MarkDirty();
                BCJFApi.RaiseCourtCaseFinalized(c);
                return;
            }

            c.Status = "Finalized";
            c.Verdict = RandomUtil.Chance(_settings.Court.GuiltyChance) ? "Guilty" : "Dismissed";
            // Only a guilty verdict carries the fines. A missing report or charge list counts as a
            // fine of 0.
            c.Fine = c.Verdict == "Guilty" ? (c.ArrestReport?.Charges?.Sum(x => x.Fine) ?? 0) : 0;
            c.JailDays = c.Verdict == "Guilty" ? CalculateJailDays(c.ArrestReport) : 0;
            c.LicenseAction = c.Verdict == "Guilty" && RandomUtil.Chance(_settings.Court.LicenseActionChance) ? "Suspended" : "None";
            c.Finalized = DateTime.Now;
            c.SentenceStart = c.Finalized;
            // With no jail days, the release date is the same as the finalize time.
            c.ReleaseEligible = c.JailDays > 0 ? c.Finalized.AddDays(c.JailDays) : c.Finalized;
            c.BailStatus = c.Verdict == "Guilty" ? "Applied / Closed" : "Released / Refunded";
            c.AppealStatus = c.Verdict == "Guilty" && RandomUtil.Chance(10) ? "Appeal Filed" : "None";
            c.JudgeNotes = c.Verdict == "Guilty"
                ? c.JudgeName + " found sufficient cause. Sentence entered. Plea: " + c.Plea + "."
                : c.JudgeName + " dismissed the case due to insufficient cause.";

            if (civ != null)
            {
                // Probation is assigned again on every finalized case, so a dismissal clears any
                // earlier probation. Parole works the same way and needs more than 30 jail days.
                civ.OnProbation = c.Verdict == "Guilty" && RandomUtil.Chance(40);
                // When not on probation, the earlier reason text is kept even though the flag is
                // now false.
                civ.ProbationReason = civ.OnProbation ? "Court sentence: " + GetPrimaryChargeName(c.ArrestReport) : civ.ProbationReason;
                civ.OnParole = c.JailDays > 30 && RandomUtil.Chance(35);
                civ.ParoleReason = civ.OnParole ? "Post-release supervision for " + GetPrimaryChargeName(c.ArrestReport) : civ.ParoleReason;
                LicenseEnforcementSystem.ApplyLicenseAction(civ, c.LicenseAction);
            }
            _radio.Push("Court case finalized: " + c.Verdict + ".");
            _db.MarkDirty();
            BCJFApi.RaiseCourtCaseFinalized(c);
        }

        private string GetPrimaryChargeName(ArrestRecord report)
        {
            if (report == null || report.Charges == null || report.Charges.Count == 0) return "Court Case";
            return report.Charges[0].Name;
        }

        private int CalculateJailDays(ArrestRecord report)
        {
            if (report == null || report.Charges.Count == 0) return RandomUtil.Next(1, 10);
            int days = 0;
            foreach (var c in report.Charges)
            {
                // Charges with years are counted at 365 days a year and months at 30 days; charges
                // with neither get 1 to 13 days. For example, 1 to 3 years draws from 365 up to
                // 1095.
                if (c.MaxYears > 0) days += RandomUtil.Next(Math.Max(1, c.MinYears * 365), Math.Max(2, c.MaxYears * 365));
                else if (c.MaxMonths > 0) days += RandomUtil.Next(Math.Max(1, c.MinMonths * 30), Math.Max(2, c.MaxMonths * 30));
                else days += RandomUtil.Next(1, 14);
            }
            // The total sentence is capped at 3650 days, about ten years, however many charges are
            // stacked.
            return Math.Min(days, 3650);
        }
    }

    public sealed class DialogueSystem
    {
        private readonly BCJFSettings _settings;
        private readonly BCJFLogger _log;
        private readonly XmlCatalogService _catalogs;

        public DialogueSystem(BCJFSettings settings, BCJFLogger log, XmlCatalogService catalogs)
        {
            _settings = settings;
            _log = log;
            _catalogs = catalogs;
        }

        public void AskRandom(string categoryName)
        {
            if (!_settings.Systems.EnableDialogue) return;
            // An unknown category falls back to the first one in the catalog.
            var cat = _catalogs.Dialogue.Categories.FirstOrDefault(c => c.Name == categoryName) ?? _catalogs.Dialogue.Categories.FirstOrDefault();
            if (cat == null || cat.Questions.Count == 0) return;
            Ask(cat.Questions[RandomUtil.Next(0, cat.Questions.Count)]);
        }

        public void Ask(DialogueQuestion question)
        {
            if (question == null) return;
            Game.DisplaySubtitle("~b~Officer:~s~ " + question.Text, 4500);
            if (question.Responses != null && question.Responses.Count > 0)
            {
                // The reply runs on its own fiber, so the 1.8 second pause does not block the
                // caller's tick.
                GameFiber.StartNew(() =>
                {
                    GameFiber.Sleep(1800);
                    string answer = question.Responses[RandomUtil.Next(0, question.Responses.Count)];
                    Game.DisplaySubtitle("~y~Subject:~s~ " + answer, 4500);
                    _log.Info("DIALOGUE: Q=" + question.Text + " | A=" + answer);
                });
            }
        }
    }

    public static class InvestigationResults
    {
        private static readonly string[] FriskResults = { "Nothing found", "Wallet and keys", "Pocket knife", "Drug paraphernalia", "Small bag of marijuana", "Fake ID", "Needle", "Unregistered handgun", "Loose prescription pills", "Stolen credit card" };
        private static readonly string[] DrugSwabResults = { "Negative", "Positive for marijuana", "Positive for cocaine", "Positive for methamphetamine", "Positive for heroin", "Positive for multiple substances" };
        private static readonly string[] VehicleSearchResults = { "Nothing found", "Open alcohol container", "Marijuana", "Cocaine", "Methamphetamine", "Illegal firearm", "Stolen property", "Fake documents", "Drug paraphernalia", "Large amount of cash", "Knife under seat" };

        public static string RandomFriskResult() => RandomUtil.Pick(FriskResults);
        public static string RandomDrugSwab() => RandomUtil.Pick(DrugSwabResults);
        public static string RandomVehicleSearch() => RandomUtil.Pick(VehicleSearchResults);
        public static string RandomBreathalyzer()
        {
            // The roll covers 0 to 99 and the cut-offs make a weighted table: 45% at 0.00, 15% at
            // 0.02, 12% at 0.05, 13% at 0.08, 9% at 0.12 and 6% at 0.18.
            int roll = RandomUtil.Next(0, 100);
            if (roll < 45) return "0.00 BAC";
            if (roll < 60) return "0.02 BAC";
            if (roll < 72) return "0.05 BAC";
            if (roll < 85) return "0.08 BAC";
            if (roll < 94) return "0.12 BAC";
            return "0.18 BAC";
        }
    }
}
