/*
 * Commits a finished CCW session to the civilian it names. Citations and warnings are appended,
 * each raising a BCJFApi event. An arrest report with charges gets an evidence summary and goes to
 * court. Officer stats are then updated, the database is marked for saving, and a radio summary is
 * pushed.
 */
using System;
using System.Linq;
using BCJusticeFramework.Core;
using BCJusticeFramework.Integration;
using BCJusticeFramework.Models;
using BCJusticeFramework.Systems;
using BCJusticeFramework.UI;

namespace BCJusticeFramework.Services
{
    public sealed class CCWSubmissionService
    {
        private readonly DatabaseService _db;
        private readonly CourtSystem _court;
        private readonly RadioSystem _radio;

        public CCWSubmissionService(DatabaseService db, CourtSystem court, RadioSystem radio)
        {
            _db = db;
            _court = court;
            _radio = radio;
        }

        public void Submit(CCWSession session)
        {
            CivilianProfile civ = _db.Civilians.Civilians.FirstOrDefault(x => x.Id == session.CivilianId);
            // An unknown civilian id ends the call with nothing recorded, no stats changed and no
            // radio message.
            if (civ == null)
            {
                return;
            }

            foreach (CitationRecord c in session.Citations)
            {
                civ.Citations.Add(c);
                BCJFApi.RaiseCitationSubmitted(civ, c);
            }

            foreach (WarningRecord w in session.Warnings)
            {
                civ.Warnings.Add(w);
                BCJFApi.RaiseWarningSubmitted(civ, w);
            }

            // Charges decide whether this counts as an arrest; a report with notes but no charges
            // is neither stored nor sent to court.
            bool hasBookingCharges = session.ArrestReport.Charges.Count > 0;
            if (hasBookingCharges)
            {
                if (string.IsNullOrWhiteSpace(session.ArrestReport.Notes))
                {
                    session.ArrestReport.Notes = BuildEvidenceSummary(civ);
                }
                else if (civ.Evidence.Count > 0 && !session.ArrestReport.Notes.Contains("Evidence:"))
                {
                    session.ArrestReport.Notes += " | " + BuildEvidenceSummary(civ);
                }

                civ.Arrests.Add(session.ArrestReport);
                BCJFApi.RaiseArrestReportSubmitted(civ, session.ArrestReport);
                _court.SubmitArrestReportToCourt(civ.Id, session.OfficerId, session.ArrestReport);
            }

            // One arrest and one case are counted together when there are charges; a null or blank
            // officer id is credited to PLAYER by GetOrCreateOfficer.
            _db.IncrementOfficerStats(session.OfficerId, session.Citations.Count, session.Warnings.Count, hasBookingCharges ? 1 : 0, hasBookingCharges ? 1 : 0);
            _db.MarkDirty();
            _radio.Push("CCW report submitted: " + session.Citations.Count + " citation(s), " + session.Warnings.Count + " warning(s), " + session.ArrestReport.Charges.Count + " charge(s).");
        }

        private string BuildEvidenceSummary(CivilianProfile civ)
        {
            if (civ == null || civ.Evidence.Count == 0)
            {
                return "Evidence: none recorded.";
            }

            // Only the last five evidence records are listed. With 7 records start is 2, so
            // indices 2 to 6 appear; with 3 records start is 0.
            int start = Math.Max(0, civ.Evidence.Count - 5);
            string[] items = civ.Evidence.Skip(start).Select(e => e.Type + "=" + e.Result).ToArray();
            return "Evidence: " + string.Join("; ", items);
        }
    }
}
