/*
 * Simulates a whole roadside stop by an AI officer and records the result on a civilian profile.
 * RunAITrafficStop logs the stop and draws a random search finding from AIEvidenceGenerator. It
 * then takes one of three paths: a warning for "Nothing", an arrest for an arrestable finding, and
 * a citation otherwise. Warnings and citations come from the first catalog group, and arrests use
 * a charge matched to the finding. Each path pushes a radio message, bumps "AI" officer counters
 * and marks the database dirty, and arrests are also sent to the court system.
 */
using System.Linq;
using BCJusticeFramework.Core;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;
using Rage;

namespace BCJusticeFramework.Systems
{
    public sealed class AIAutomationSystem
    {
        private readonly DatabaseService _db;
        private readonly CourtSystem _court;
        private readonly RadioSystem _radio;
        private readonly XmlCatalogService _catalogs;
        public AIAutomationSystem(DatabaseService db, CourtSystem court, RadioSystem radio, XmlCatalogService catalogs)
        {
            _db = db; _court = court; _radio = radio; _catalogs = catalogs;
        }

        /// <summary>
        /// A null profile is ignored. The stop record is added with Outcome "Processing" before the
        /// branch, and UpdateLastStop then rewrites it. The outcome text is set even when the
        /// chosen helper returns early because its catalog is empty.
        /// </summary>
        public void RunAITrafficStop(CivilianProfile civ)
        {
            if (civ == null) return;
            civ.TimesStopped++;
            civ.StopHistory.Add(new TrafficStopRecord
            {
                OfficerId = "AI",
                StopType = "AI Traffic Stop",
                Location = "Roadside",
                Outcome = "Processing",
                Notes = "AI officer initiated roadside stop."
            });
            string result = AIEvidenceGenerator.GenerateSearchResult();
            civ.Evidence.Add(new EvidenceRecord { Type = "AI Search", Result = result, OfficerId = "AI", Source = "AI Traffic Stop" });
            _db.IncrementOfficerActivity("AI", 1, 0, 1);
            _radio.Push("AI stop result for " + civ.FullName + ": " + result);
            if (result == "Nothing") { GiveWarning(civ); UpdateLastStop(civ, "Warning issued"); return; }
            if (AIEvidenceGenerator.IsArrestable(result)) { CreateArrest(civ, result); UpdateLastStop(civ, "Arrest made"); return; }
            GiveCitation(civ);
            UpdateLastStop(civ, "Citation issued");
        }

        /// <summary>
        /// Amends the newest stop record, which RunAITrafficStop has just appended, with the final
        /// outcome and end time. An empty history is left alone.
        /// </summary>
        private void UpdateLastStop(CivilianProfile civ, string outcome)
        {
            if (civ.StopHistory.Count == 0) return;
            TrafficStopRecord last = civ.StopHistory[civ.StopHistory.Count - 1];
            last.Outcome = outcome;
            last.Ended = System.DateTime.Now;
            _db.MarkDirty();
        }

        private void GiveWarning(CivilianProfile civ)
        {
            // Always uses the first item of the first warning group. If there are no groups or the
            // first group is empty, no warning, counter change or radio message follows.
            CitationGroup group = _catalogs.Warnings.CitationGroups.FirstOrDefault();
            if (group == null || group.Items.Count == 0) return;
            CitationItem item = group.Items[0];
            civ.Warnings.Add(new WarningRecord { Name = item.Name, Group = group.Name, SourceType = "Citation", OfficerId = "AI", Notes = "AI roadside warning." });
            _db.IncrementOfficerStats("AI", 0, 1, 0, 0);
            _radio.Push("AI officer issued warning to " + civ.FullName);
            _db.MarkDirty();
        }

        private void GiveCitation(CivilianProfile civ)
        {
            CitationGroup group = _catalogs.Citations.Groups.FirstOrDefault();
            if (group == null || group.Items.Count == 0) return;
            // Only the item is random; the group is always the first one in the citation catalog.
            CitationItem item = group.Items[RandomUtil.Next(0, group.Items.Count)];
            civ.Citations.Add(new CitationRecord { Name = item.Name, Group = group.Name, Fine = item.Fine, OfficerId = "AI", Notes = "AI roadside citation." });
            _db.IncrementOfficerStats("AI", 1, 0, 0, 0);
            _radio.Push("AI officer cited " + civ.FullName);
            _db.MarkDirty();
        }

        /// <summary>
        /// Builds a one-charge arrest report from the catalog item picked for the finding, copying
        /// its TotalFine as the fine along with its sentence range and its suspension, revocation
        /// and probation chances. If no charge can be picked, no arrest is recorded.
        /// </summary>
        private void CreateArrest(CivilianProfile civ, string evidence)
        {
            ChargePick pick = PickChargeForEvidence(evidence);
            if (pick == null) return;
            ArrestRecord arrest = new ArrestRecord { OfficerId = "AI", Notes = "AI generated arrest. Evidence: " + evidence };
            arrest.Charges.Add(new ChargeRecord
            {
                Name = pick.Item.Name,
                Group = pick.Group.Name,
                Fine = pick.Item.TotalFine,
                Traffic = pick.Item.Traffic,
                MinMonths = pick.Item.MinMonths,
                MaxMonths = pick.Item.MaxMonths,
                MinYears = pick.Item.MinYears,
                MaxYears = pick.Item.MaxYears,
                SuspensionChance = pick.Item.SuspensionChance,
                RevokeChance = pick.Item.RevokeChance,
                ProbationChance = pick.Item.ProbationChance
            });
            civ.Arrests.Add(arrest);
            _court.SubmitArrestReportToCourt(civ.Id, "AI", arrest);
            _db.IncrementOfficerStats("AI", 0, 0, 1, 1);
            _db.IncrementOfficerActivity("AI", 0, 1, 0);
            _radio.Push("AI officer arrested " + civ.FullName);
            _db.MarkDirty();
        }

        /// <summary>
        /// Maps each arrestable finding to a charge name, then searches the groups in catalog order
        /// for an item with exactly that name; for example, "Fake ID" looks for "Providing False
        /// Identification". If the name is not found, it falls back to the first item of the first
        /// charge group, and it returns null only when that group is missing or empty.
        /// </summary>
        private ChargePick PickChargeForEvidence(string evidence)
        {
            string target = null;
            if (evidence == "Cocaine") target = "Possession of Cocaine";
            else if (evidence == "Methamphetamine") target = "Possession of Methamphetamine";
            else if (evidence == "Illegal Firearm") target = "Illegal Possession of Firearm";
            else if (evidence == "Fake ID") target = "Providing False Identification";
            else if (evidence == "Stolen Property") target = "Possession of Stolen Property";
            if (target != null)
            {
                foreach (ChargeGroup g in _catalogs.Charges.Groups)
                {
                    ChargeItem item = g.Items.FirstOrDefault(x => x.Name == target);
                    if (item != null) return new ChargePick { Group = g, Item = item };
                }
            }
            ChargeGroup fallback = _catalogs.Charges.Groups.FirstOrDefault();
            if (fallback == null || fallback.Items.Count == 0) return null;
            return new ChargePick { Group = fallback, Item = fallback.Items[0] };
        }

        /// <summary>
        /// Keeps the group alongside the item because ChargeRecord needs the group's name.
        /// </summary>
        private sealed class ChargePick { public ChargeGroup Group; public ChargeItem Item; }
    }
}
