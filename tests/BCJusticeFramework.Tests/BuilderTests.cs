/*
 * Walks the citation, warning and arrest-report builders through key presses and checks the
 * records filed on the civilian, the court case opened for an arrest with charges, the officer's
 * counters and the events raised.
 */
using System.Linq;
using System.Windows.Forms;
using BCJusticeFramework.Models;
using Xunit;

namespace BCJusticeFramework.Tests
{
    public class BuilderTests
    {
        [Fact]
        public void BuildersSubmitRecordsOnTheCivilianAndAnArrestWithChargesGoesToCourt()
        {
            using (TestWorld world = new TestWorld())
            using (ApiEvents events = new ApiEvents())
            {
                var core = world.StartCore();

                // Citation: the first offence and Notice To Appear, then Submit.
                world.MainMenu(4);
                // Up from the first item wraps to the last, so the Up presses reach items counted
                // from the end of the list.
                world.Press(Keys.Return, Keys.Up, Keys.Up, Keys.Up, Keys.Up, Keys.Return, Keys.Down, Keys.Down, Keys.Down, Keys.Return);
                CivilianProfile civ = core.Database.Civilians.Civilians.Single();
                CitationRecord citation = civ.Citations.Single();
                Assert.Equal("Speeding (Neighborhood 35-39 mph)", citation.Name);
                Assert.Equal("Speeding", citation.Group);
                Assert.Equal(150, citation.Fine);
                Assert.True(citation.NoticeToAppear);

                // Warning: the first citation warning.
                world.Press(Keys.F9, Keys.Down, Keys.Return, Keys.Return, Keys.Up, Keys.Return);
                WarningRecord warning = civ.Warnings.Single();
                Assert.Equal("Warning - Speeding (Neighborhood 35-39 mph)", warning.Name);
                Assert.Equal("Citation", warning.SourceType);
                Assert.Equal("Speeding", warning.Group);

                // Arrest report with no charge: nothing is filed.
                world.Press(Keys.F9, Keys.Down, Keys.Return, Keys.Up, Keys.Return);
                Assert.Empty(civ.Arrests);
                Assert.Empty(core.Database.Court.Cases);

                // Arrest report with the first charge.
                world.Press(Keys.F9, Keys.Return, Keys.Return, Keys.Up, Keys.Return);
                ArrestRecord arrest = civ.Arrests.Single();
                ChargeRecord charge = arrest.Charges.Single();
                Assert.Equal("Driving Under the Influence", charge.Name);
                Assert.Equal(1500, charge.Fine);
                Assert.Equal(new[] { 3, 12 }, new[] { charge.MinMonths, charge.MaxMonths });
                CourtCase courtCase = core.Database.Court.Cases.Single();
                // The court case must hold the same arrest object, and the civilian's CourtCases
                // list the same case object.
                Assert.Same(arrest, courtCase.ArrestReport);
                Assert.Equal("Scheduled", courtCase.Status);
                Assert.Same(courtCase, civ.CourtCases.Single());

                OfficerProfile officer = world.PlayerOfficer;
                // One of each: the arrest report without charges added nothing to the arrest or
                // case counts.
                Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { officer.CitationsIssued, officer.WarningsIssued, officer.ArrestsMade, officer.CasesSubmitted });
                // Career events are filtered out, so only submission and court events, in their
                // order, are compared.
                Assert.Equal(new[] { "CitationSubmitted:" + citation.Name, "WarningSubmitted:" + warning.Name, "ArrestReportSubmitted:1", "CourtCaseCreated:Scheduled" },
                    events.Raised.Where(e => !e.StartsWith("Career")));
            }
        }
    }
}
