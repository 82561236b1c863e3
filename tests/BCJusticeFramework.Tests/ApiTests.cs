/*
 * Checks that an ApiEvents subscriber records each public event, in the order things happen,
 * across a stop, evidence, a CCW submission, the end of the stop and a court ruling, and records
 * nothing once disposed.
 */
using System.Linq;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;
using BCJusticeFramework.UI;
using Xunit;

namespace BCJusticeFramework.Tests
{
    public class ApiTests
    {
        [Fact]
        public void SubscriberReceivesEachEventWhenItsThingHappens()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore();
                CivilianProfile civ = core.Database.CreateRandomCivilian();
                ApiEvents events = new ApiEvents();
                // Only actions inside this block should be recorded; the stop started after it
                // must not appear.
                using (events)
                {
                    core.TrafficStops.OnTrafficStopStarted(civ, false);
                    new EvidenceService(core.Database).AddEvidence(civ, "Frisk", "Nothing", "PLAYER");
                    CCWSession session = new CCWSession { CivilianId = civ.Id };
                    session.Citations.Add(new CitationRecord { Name = "Speeding" });
                    session.Warnings.Add(new WarningRecord { Name = "Lights" });
                    session.ArrestReport.Charges.Add(new ChargeRecord { Name = "Theft" });
                    new CCWSubmissionService(core.Database, core.Court, core.Radio).Submit(session);
                    core.TrafficStops.OnTrafficStopEnded();
                    // Ending the stop alone raises nothing; TrafficStopEnded must show up only
                    // once the return to the vehicle and leaving the scene have followed.
                    Assert.DoesNotContain(events.Raised, e => e.StartsWith("TrafficStopEnded"));
                    core.TrafficStops.OnOfficerReturnedToVehicle();
                    core.TrafficStops.LeaveScene();
                    // With a review time of 0 the single Tick can rule on the case at once.
                    core.Settings.Court.ReviewSeconds = 0;
                    core.Court.Tick();
                }
                core.TrafficStops.OnTrafficStopStarted(civ, false);

                Assert.Equal(new[]
                {
                    "TrafficStopStarted:" + civ.Id, "EvidenceCollected:Frisk", "CitationSubmitted:Speeding", "WarningSubmitted:Lights",
                    "ArrestReportSubmitted:1", "CourtCaseCreated:Scheduled", "TrafficStopEnded:" + civ.Id,
                    "CourtCaseFinalized:" + core.Database.Court.Cases.Single().Verdict
                }, events.Raised);
            }
        }
    }
}
