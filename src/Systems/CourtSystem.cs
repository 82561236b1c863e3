/*
 * Files court cases from arrest reports and later settles them with random outcomes.
 * SubmitArrestReportToCourt builds a Scheduled case with a random judge, plea, counsel, hearing
 * time and bail, stores it, raises the API event and links it to the civilian. When the court
 * system is enabled, Tick finalizes each Pending or Scheduled case once it is older than the
 * review time. Finalizing first rolls for failure to appear, which brings a bench warrant;
 * otherwise it gives a guilty or dismissed verdict with fine, jail days, supervision and licence
 * action. Each change marks the database dirty and raises the matching API event.
 */
using System;
using System.Linq;
using BCJusticeFramework.Core;
using BCJusticeFramework.Integration;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;

namespace BCJusticeFramework.Systems
{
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
            // ToList takes a snapshot of the open cases before any of them is finalized.
            foreach (var c in _db.Court.Cases.Where(x => (x.Status == "Pending" || x.Status == "Scheduled")).ToList())
            {
                // Age counts from Created, not from HearingDate; a case younger than ReviewSeconds
                // waits for a later tick.
                if ((DateTime.Now - c.Created).TotalSeconds < _settings.Court.ReviewSeconds) continue;
                FinalizeCase(c);
            }
        }

        public void SubmitArrestReportToCourt(string civilianId, string officerId, ArrestRecord report)
        {
            // The hearing is RandomUtil.Next(6, 72) hours from now; CourtDateText holds the same
            // moment as text.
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
            // The case is stored and announced through the API before it is linked to the
            // civilian; a civilian id not found in the database still leaves the case filed.
            _db.AddCourtCase(c);
            BCJFApi.RaiseCourtCaseCreated(c);
            var civ = _db.GetById(civilianId);
            if (civ != null) civ.CourtCases.Add(c);
            _radio.Push("Court case scheduled with " + c.JudgeName + ".");
            _db.MarkDirty();
        }

        private int CalculateBail(ArrestRecord report)
        {
            // With no report or no charges, bail is a random RandomUtil.Next(250, 1500) instead.
            if (report == null || report.Charges.Count == 0) return RandomUtil.Next(250, 1500);
            int fines = report.Charges.Sum(c => c.Fine);
            // Bail is the fine total times a random multiplier from RandomUtil.Next(1, 4), kept
            // between 500 and 100000. Fines of 300 times 2 give 600; fines of 200 times 1 give
            // 200, which is raised to 500.
            int bail = Math.Max(500, fines * RandomUtil.Next(1, 4));
            return Math.Min(bail, 100000);
        }

        private void FinalizeCase(CourtCase c)
        {
            var civ = _db.GetById(c.CivilianId);
            // Failure to appear is rolled first and closes the case without a guilt verdict: bail
            // is forfeited, suspension is noted, and a bench warrant is added if the civilian is
            // found.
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
            // A guilty fine is the sum of the charge fines, or 0 when the report or its charge
            // list is null; a dismissal gives no fine and no jail.
            c.Fine = c.Verdict == "Guilty" ? (c.ArrestReport?.Charges?.Sum(x => x.Fine) ?? 0) : 0;
            c.JailDays = c.Verdict == "Guilty" ? CalculateJailDays(c.ArrestReport) : 0;
            c.LicenseAction = c.Verdict == "Guilty" && RandomUtil.Chance(_settings.Court.LicenseActionChance) ? "Suspended" : "None";
            c.Finalized = DateTime.Now;
            c.SentenceStart = c.Finalized;
            // Release eligibility is the finalize time plus the jail days; 45 days gives a date 45
            // days after finalizing, and 0 days gives the finalize time itself.
            c.ReleaseEligible = c.JailDays > 0 ? c.Finalized.AddDays(c.JailDays) : c.Finalized;
            c.BailStatus = c.Verdict == "Guilty" ? "Applied / Closed" : "Released / Refunded";
            c.AppealStatus = c.Verdict == "Guilty" && RandomUtil.Chance(10) ? "Appeal Filed" : "None";
            c.JudgeNotes = c.Verdict == "Guilty"
                ? c.JudgeName + " found sufficient cause. Sentence entered. Plea: " + c.Plea + "."
                : c.JudgeName + " dismissed the case due to insufficient cause.";

            if (civ != null)
            {
                // Probation and parole are rerolled on every finalized case, so they can clear
                // flags set by earlier cases; a reason keeps its old text when its flag comes out
                // false. Parole needs more than 30 jail days.
                civ.OnProbation = c.Verdict == "Guilty" && RandomUtil.Chance(40);
                civ.ProbationReason = civ.OnProbation ? "Court sentence: " + GetPrimaryChargeName(c.ArrestReport) : civ.ProbationReason;
                civ.OnParole = c.JailDays > 30 && RandomUtil.Chance(35);
                civ.ParoleReason = civ.OnParole ? "Post-release supervision for " + GetPrimaryChargeName(c.ArrestReport) : civ.ParoleReason;
                // Receives "Suspended" or "None" from the verdict step above.
                LicenseEnforcementSystem.ApplyLicenseAction(civ, c.LicenseAction);
            }
            _radio.Push("Court case finalized: " + c.Verdict + ".");
            _db.MarkDirty();
            BCJFApi.RaiseCourtCaseFinalized(c);
        }

        private string GetPrimaryChargeName(ArrestRecord report)
        {
            // The first charge names the supervision reason; with no charges the generic text is
            // used.
            if (report == null || report.Charges == null || report.Charges.Count == 0) return "Court Case";
            return report.Charges[0].Name;
        }

        private int CalculateJailDays(ArrestRecord report)
        {
            // With no report or no charges, jail time is a random RandomUtil.Next(1, 10) days.
            if (report == null || report.Charges.Count == 0) return RandomUtil.Next(1, 10);
            int days = 0;
            foreach (var c in report.Charges)
            {
                // Years take precedence over months, at 365 days a year and 30 a month. The floors
                // of 1 and 2 keep the bounds positive when a charge's minimum is zero. MinYears 1
                // and MaxYears 3 draw from Next(365, 1095).
                if (c.MaxYears > 0) days += RandomUtil.Next(Math.Max(1, c.MinYears * 365), Math.Max(2, c.MaxYears * 365));
                else if (c.MaxMonths > 0) days += RandomUtil.Next(Math.Max(1, c.MinMonths * 30), Math.Max(2, c.MaxMonths * 30));
                else days += RandomUtil.Next(1, 14);
            }
            // The total is capped at 3650 days, ten years of 365 days.
            return Math.Min(days, 3650);
        }
    }
}
