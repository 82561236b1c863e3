/*
 * Exercises the player investigation menu and the evidence drop-off. Collecting creates one
 * civilian and records each tool as evidence from Player Investigation. It raises one
 * EvidenceCollected event per item and attaches a single case prop to the player's right hand.
 * Pressing Y close enough to the drop-off point then processes the collected items for court and
 * deletes the prop.
 */
using System.Linq;
using System.Windows.Forms;
using BCJusticeFramework.Core;
using BCJusticeFramework.Models;
using Rage;
using Xunit;

namespace BCJusticeFramework.Tests
{
    public class EvidenceTests
    {
        [Fact]
        public void InvestigationToolsAddEvidenceCountItAndPutTheCaseInHand()
        {
            using (TestWorld world = new TestWorld())
            using (ApiEvents events = new ApiEvents())
            {
                var core = world.StartCore();
                // Opens main menu entry 8; Return and each Down plus Return below pick Frisk,
                // Breathalyzer, Drug Swab and Vehicle Search in turn.
                world.MainMenu(8);
                world.Press(Keys.Return, Keys.Down, Keys.Return, Keys.Down, Keys.Return, Keys.Down, Keys.Return);

                CivilianProfile civ = core.Database.Civilians.Civilians.Single();
                Assert.Equal(new[] { "Frisk", "Breathalyzer", "Drug Swab", "Vehicle Search" }, civ.Evidence.Select(e => e.Type));
                Assert.All(civ.Evidence, e => Assert.Equal("Player Investigation", e.Source));
                Assert.Equal(4, world.PlayerOfficer.EvidenceCollected);
                Assert.Equal(4, events.Raised.Count(e => e.StartsWith("EvidenceCollected:")));
                // Four collections still attach the case only once.
                Assert.Equal(1, world.Count("[world] attached Object"));
                Assert.Contains("w_am_case to " + world.Player + " at bone RightHand", world.Screen);
            }
        }

        [Fact]
        public void EvidenceCaseIsProcessedAtTheDropOffPoint()
        {
            using (TestWorld world = new TestWorld())
            using (ApiEvents events = new ApiEvents())
            {
                try
                {
                    var core = world.StartCore();
                    world.MainMenu(8);
                    world.Press(Keys.Return, Keys.Down, Keys.Return);
                    EvidenceRecord[] evidence = core.Database.Civilians.Civilians.Single().Evidence.ToArray();

                    // The drop-off coordinates are static fields, so they are moved here and reset
                    // in the finally block to leave other tests unaffected.
                    BCJFEvidenceLocations.EvidenceDropX = 50f;
                    BCJFEvidenceLocations.EvidenceDropY = 50f;
                    // This position differs from the accepted one below only by 3 in height and 1
                    // in Y, and Y is expected to leave the evidence unprocessed here.
                    world.Player.Position = new Vector3(50f, 50f, 3f);
                    world.Press(Keys.Y);
                    Assert.All(evidence, e => Assert.False(e.Processed));

                    world.Player.Position = new Vector3(50f, 51f, 0f);
                    world.Press(Keys.Y);
                    Assert.All(evidence, e =>
                    {
                        Assert.True(e.Processed);
                        Assert.True(e.CourtReady);
                        Assert.Equal("Processed / Court Ready", e.ChainOfCustodyStatus);
                        Assert.Equal("Evidence Box / Property Room", e.Source);
                    });
                    // Only two items were collected in this test, so two processed events and a
                    // count of 2 are expected.
                    Assert.Equal(2, events.Raised.Count(e => e.StartsWith("EvidenceProcessed:")));
                    Assert.Contains("[world] deleted Object", world.Screen);
                    Assert.True(world.Said("Evidence case submitted: 2 item(s) processed for court."));
                }
                finally
                {
                    BCJFEvidenceLocations.EvidenceDropX = 0f;
                    BCJFEvidenceLocations.EvidenceDropY = 0f;
                }
            }
        }
    }
}
