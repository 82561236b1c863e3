/*
 * Writes a plain-text guide to the public event API into a file under the framework's root folder.
 * Generate takes its text from GuideText, which splices BCJFVersion.Current in twice, and reports
 * success through the supplied logger.
 */
using System;
using System.IO;
using BCJusticeFramework.Core;

namespace BCJusticeFramework.Services
{
    public static class ApiGuideGenerator
    {
        public static void Generate(BCJFPaths paths, BCJFLogger log)
        {
            // Any failure, from building the path to writing the file, is swallowed: nothing is
            // logged and the caller gets no exception.
            try
            {
                // File.WriteAllText replaces an existing guide on every call, so the file always
                // matches the running version.
                string path = Path.Combine(paths.Root, "BCJF_API_Guide.txt");
                File.WriteAllText(path, GuideText());
                log.Info("Generated BCJF_API_Guide.txt.");
            }
            catch { }
        }

        private static string GuideText()
        {
            // The event list in this verbatim string is written by hand, so an event added to or
            // renamed in BCJFApi appears here only if the text is edited to match.
            return @"BC JUSTICE FRAMEWORK PUBLIC API GUIDE
Version: " + BCJFVersion.Current + @"

Namespace:
BCJusticeFramework.Integration

Static API Class:
BCJFApi

Purpose:
Allows third-party plugins to listen to BCJF gameplay events without editing BCJF itself.

Available Events:
- TrafficStopStarted(CivilianProfile civ)
- TrafficStopEnded(CivilianProfile civ)
- CitationSubmitted(CivilianProfile civ, CitationRecord citation)
- WarningSubmitted(CivilianProfile civ, WarningRecord warning)
- ArrestReportSubmitted(CivilianProfile civ, ArrestRecord report)
- EvidenceCollected(CivilianProfile civ, EvidenceRecord evidence)
- EvidenceProcessed(CivilianProfile civ, EvidenceRecord evidence)
- CourtCaseCreated(CourtCase case)
- CourtCaseFinalized(CourtCase case)
- PrisonerBooked(CivilianProfile civ, PrisonerCustodyRecord custody)
- PrisonTransferQueued(PrisonTransferRecord transfer)
- PrisonerTransferred(CivilianProfile civ, PrisonTransferRecord transfer)
- CareerUpdated(OfficerProfile officer, string reason)
- OfficerPromoted(OfficerProfile officer, string oldRank, string newRank)

Basic Example:
BCJFApi.CitationSubmitted += (civ, citation) =>
{
    // Your plugin logic here.
};

Rules:
- Do not modify BCJF database lists directly unless you understand the save format.
- Use the event data to read BCJF state safely.
- Avoid long-running code inside API event handlers.
- Catch your own plugin exceptions so BCJF does not receive blame for external plugin crashes.

Notes:
This API is beta in BCJF " + BCJFVersion.Current + @". Event names and payloads may expand in later versions.
";
        }
    }
}
