/*
 * Central event hub through which framework systems announce gameplay milestones to outside
 * plugins. A system calls the matching Raise method, which runs every subscribed handler
 * synchronously on the caller's thread before returning; EvidenceBoxSystem, for example, raises
 * EvidenceProcessed once per item it processes. Because the events are static, subscriptions are
 * shared by all callers and last until a handler is removed with -=.
 */
using System;
using BCJusticeFramework.Models;
using Rage;
using BCJusticeFramework.Core;

namespace BCJusticeFramework.Integration
{
    public static class BCJFApi
    {
        /// <summary>
        /// Handlers attach with +=; for payloads that are classes, such as PrisonerCustodyRecord
        /// and PrisonTransferRecord, a handler receives the same instance the framework holds, so
        /// changing its fields changes framework state.
        /// </summary>
        public static event Action<CivilianProfile> TrafficStopStarted;
        public static event Action<CivilianProfile> TrafficStopEnded;
        public static event Action<CivilianProfile, CitationRecord> CitationSubmitted;
        public static event Action<CivilianProfile, WarningRecord> WarningSubmitted;
        public static event Action<CivilianProfile, ArrestRecord> ArrestReportSubmitted;
        public static event Action<CivilianProfile, EvidenceRecord> EvidenceCollected;
        public static event Action<CivilianProfile, EvidenceRecord> EvidenceProcessed;
        public static event Action<CourtCase> CourtCaseCreated;
        public static event Action<CourtCase> CourtCaseFinalized;
        public static event Action<CivilianProfile, PrisonerCustodyRecord> PrisonerBooked;
        public static event Action<PrisonTransferRecord> PrisonTransferQueued;
        public static event Action<CivilianProfile, PrisonTransferRecord> PrisonerTransferred;
        public static event Action<OfficerProfile, string> CareerUpdated;
        public static event Action<OfficerProfile, string, string> OfficerPromoted;

        /// <summary>
        /// Each Raise method checks for a subscriber first because invoking a null event delegate
        /// throws NullReferenceException; with none attached the call does nothing. Handlers run in
        /// the order they were added, and if one throws, the later ones are skipped and the
        /// exception reaches whoever called Raise.
        /// </summary>
        public static void RaiseTrafficStopStarted(CivilianProfile civ) { if (TrafficStopStarted != null) TrafficStopStarted(civ); }
        public static void RaiseTrafficStopEnded(CivilianProfile civ) { if (TrafficStopEnded != null) TrafficStopEnded(civ); }
        public static void RaiseCitationSubmitted(CivilianProfile civ, CitationRecord rec) { if (CitationSubmitted != null) CitationSubmitted(civ, rec); }
        public static void RaiseWarningSubmitted(CivilianProfile civ, WarningRecord rec) { if (WarningSubmitted != null) WarningSubmitted(civ, rec); }
        public static void RaiseArrestReportSubmitted(CivilianProfile civ, ArrestRecord rec) { if (ArrestReportSubmitted != null) ArrestReportSubmitted(civ, rec); }
        public static void RaiseEvidenceCollected(CivilianProfile civ, EvidenceRecord rec) { if (EvidenceCollected != null) EvidenceCollected(civ, rec); }
        public static void RaiseEvidenceProcessed(CivilianProfile civ, EvidenceRecord rec) { if (EvidenceProcessed != null) EvidenceProcessed(civ, rec); }
        public static void RaiseCourtCaseCreated(CourtCase c) { if (CourtCaseCreated != null) CourtCaseCreated(c); }
        public static void RaiseCourtCaseFinalized(CourtCase c) { if (CourtCaseFinalized != null) CourtCaseFinalized(c); }
        public static void RaisePrisonerBooked(CivilianProfile civ, PrisonerCustodyRecord rec) { if (PrisonerBooked != null) PrisonerBooked(civ, rec); }
        public static void RaisePrisonTransferQueued(PrisonTransferRecord rec) { if (PrisonTransferQueued != null) PrisonTransferQueued(rec); }
        public static void RaisePrisonerTransferred(CivilianProfile civ, PrisonTransferRecord rec) { if (PrisonerTransferred != null) PrisonerTransferred(civ, rec); }
        /// <summary>
        /// The reason and rank strings are forwarded exactly as given; neither they nor the officer
        /// are checked for null.
        /// </summary>
        public static void RaiseCareerUpdated(OfficerProfile officer, string reason) { if (CareerUpdated != null) CareerUpdated(officer, reason); }
        public static void RaiseOfficerPromoted(OfficerProfile officer, string oldRank, string newRank) { if (OfficerPromoted != null) OfficerPromoted(officer, oldRank, newRank); }
    }
}
