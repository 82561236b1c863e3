/*
 * Tests the career system: XP awards moving an officer up and down a rank ladder, settings that
 * turn XP or promotions off, a custom or broken ranks.xml, the one-time seeding of patrol units,
 * and the prison transfer queue with its completion at the drop-off.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BCJusticeFramework.Core;
using BCJusticeFramework.Models;
using Rage;
using Xunit;

namespace BCJusticeFramework.Tests
{
    public class CareerTests
    {
        [Fact]
        public void AwardedXPPromotesAlongTheLadderAndRaisesCareerEvents()
        {
            using (TestWorld world = new TestWorld())
            using (ApiEvents events = new ApiEvents())
            {
                var core = world.StartCore();
                world.Ticks(1);
                OfficerProfile player = world.PlayerOfficer;
                Assert.True(File.Exists(world.Root("Config", "ranks.xml")));
                Assert.Equal("Police Cadet", player.Rank);
                Assert.Equal(100, player.PerformancePoints);

                // 100 XP lifts a new cadet one rank and the 5 points take the score from 100 to
                // 105; the log gets the award then the promotion, while the events raise the
                // promotion first.
                core.Career.Award("PLAYER", "Clean arrest", 100, 5);
                Assert.Equal("Probationary Police Officer", player.Rank);
                Assert.Equal("Probationary Police Officer Miles", player.DisplayName);
                Assert.Equal(105, player.PerformancePoints);
                Assert.Equal(new[] { "Career Update", "Promotion" }, player.CareerLog.Select(l => l.Type));
                Assert.Equal("Promoted from Police Cadet to Probationary Police Officer (Los Santos Police Department / Patrol)", player.CareerLog[1].Description);
                Assert.Equal(new[] { "OfficerPromoted:Police Cadet>Probationary Police Officer", "CareerUpdated:Clean arrest" }, events.Raised);

                // 1250 more makes 1350 XP, enough for Corporal; taking 1300 leaves 50 and drops
                // the officer back to cadet, with the score at 105 - 10 = 95.
                core.Career.Award("PLAYER", "Big case", 1250, 0);
                Assert.Equal("Corporal", player.Rank);
                core.Career.Award("PLAYER", "Misconduct", -1300, -10);
                Assert.Equal("Police Cadet", player.Rank);
                Assert.Equal(95, player.PerformancePoints);
            }
        }

        [Fact]
        public void DisabledXPOrPromotionsKeepTheRankButLogTheAward()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore("[Career]", "EnablePromotions=false");
                world.Ticks(1);
                // With promotions off, the 500 XP is kept but the rank stays put.
                core.Career.Award("PLAYER", "Arrest", 500, 0);
                Assert.Equal(500, world.PlayerOfficer.XP);
                Assert.Equal("Police Cadet", world.PlayerOfficer.Rank);

                core.Settings.Career.EnableXP = false;
                // With XP off as well, the total stays at 500, yet the log entry still records the
                // 500 offered.
                core.Career.Award("PLAYER", "Arrest", 500, 0);
                Assert.Equal(500, world.PlayerOfficer.XP);
                Assert.Equal(500, world.PlayerOfficer.CareerLog.Last().XPChange);
            }
        }

        [Fact]
        public void OwnRanksFileIsSortedByXPAndABrokenOneFallsBackToTheBuiltInLadders()
        {
            using (TestWorld world = new TestWorld())
            {
                // Ranks are listed out of order and must be sorted by XP into Rookie 0, Veteran
                // 200, Chief 500, so 250 XP gives Veteran; a department with no ranks is in the
                // file too, and the department's name must show in the log.
                world.Write("<BCJFRanks><Department id=\"LSPD\" name=\"City Police\"><Ranks><Rank name=\"Chief\" xp=\"500\"/><Rank name=\"Rookie\" xp=\"0\"/><Rank name=\"Veteran\" xp=\"200\"/></Ranks></Department><Department id=\"EMPTY\"><Ranks/></Department></BCJFRanks>", "Config", "ranks.xml");
                var core = world.StartCore();
                world.Ticks(1);
                Assert.Equal("Rookie", world.PlayerOfficer.Rank);
                core.Career.Award("PLAYER", "Arrest", 250, 0);
                Assert.Equal("Veteran", world.PlayerOfficer.Rank);
                Assert.EndsWith("(City Police / Patrol)", world.PlayerOfficer.CareerLog.Last().Description);
            }
            using (TestWorld world = new TestWorld())
            {
                // A cut-off file can't be parsed, so the built-in ladder must be used and the
                // failure shown on screen.
                world.Write("<BCJFRanks><Department", "Config", "ranks.xml");
                world.StartCore();
                world.Ticks(1);
                Assert.Equal("Police Cadet", world.PlayerOfficer.Rank);
                Assert.Contains("Failed to load ranks.xml", world.Screen);
            }
        }

        [Fact]
        public void RegistrySeedsTheFiveUnitsOnceAndPutsThePlayerOnDuty()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore();
                // No units exist after 120 frames; the 121st must seed all five and put the player
                // on duty, and 121 frames more must add none.
                world.Ticks(120);
                Assert.Empty(core.Database.Officers.Units);
                world.Ticks(1);
                Assert.Equal(new[] { "1-ADAM-12", "1-LINCOLN-21", "2-BOY-14", "3-SAM-31", "5-HENRY-10" }, core.Database.Officers.Units.Select(u => u.Callsign));
                Assert.Equal("On Duty", world.PlayerOfficer.Status);
                world.Ticks(121);
                Assert.Equal(5, core.Database.Officers.Units.Count);
            }
        }

        [Fact]
        public void QueuedPrisonersAreNotQueuedAgain()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore();
                core.Custody.Book(core.Database.CreateRandomCivilian(), "PLAYER", 1);
                // The booked prisoner goes into the first transfer; a second request finds nobody
                // left to queue, returns null and says so.
                Assert.Single(core.PrisonTransfers.QueueTransfer(false).CivilianIds);
                Assert.Null(core.PrisonTransfers.QueueTransfer(false));
                Assert.True(world.Said("No prisoners are ready for transfer."));
            }
        }

        [Fact]
        public void SavedTransfersAreCompletedLatestFirstAtThePrisonDropOff()
        {
            using (TestWorld world = new TestWorld())
            using (ApiEvents events = new ApiEvents())
            {
                var saved = world.StartCore();
                CivilianProfile a = saved.Database.GetOrCreateCivilian("Ann", "Lee");
                CivilianProfile b = saved.Database.GetOrCreateCivilian("Bob", "Lee");
                saved.Custody.Book(a, "PLAYER", 1);
                saved.Custody.Book(b, "PLAYER", 2);
                // Ann is in both transfers, and the first core is stopped so the second starts
                // from what it saved.
                saved.Database.Jail.Transfers.Add(new PrisonTransferRecord { Id = "old", CivilianIds = { a.Id } });
                saved.Database.Jail.Transfers.Add(new PrisonTransferRecord { Id = "new", CivilianIds = { a.Id, b.Id } });
                saved.Stop();

                var core = world.StartCore();
                world.Ticks(1);
                var transfers = core.Database.Jail.Transfers;
                // At the prison drop-off, Y completes the latest transfer, "new", first and hands
                // over both prisoners, earning 50 XP, 5 points and one transport.
                world.Player.Position = new Vector3(BCJFPrisonTransferLocations.PrisonDropX, BCJFPrisonTransferLocations.PrisonDropY, BCJFPrisonTransferLocations.PrisonDropZ);
                world.Press(Keys.Y);

                Assert.Equal(new[] { "Queued", "Complete" }, transfers.Select(t => t.Status));
                Assert.All(core.Database.Jail.Custody, c => Assert.True(c.Transferred));
                Assert.Equal("Transferred", core.Database.Jail.Custody[0].Status);
                Assert.Equal("Transferred to State Prison", core.Database.GetById(b.Id).CustodyStatus);
                Assert.Equal(2, events.Raised.Count(e => e.StartsWith("PrisonerTransferred:")));
                Assert.True(world.Said("Prison transfer completed: 2 prisoner(s) handed over to state intake."));
                Assert.Equal(50, world.PlayerOfficer.XP);
                Assert.Equal(105, world.PlayerOfficer.PerformancePoints);
                Assert.Equal(1, world.PlayerOfficer.PrisonTransportsCompleted);

                world.Press(Keys.Y);
                // The second Y completes "old", but its only prisoner was already transferred, so
                // 0 are handed over while the transport still counts.
                Assert.Equal("Complete", transfers[0].Status);
                Assert.True(world.Said("Prison transfer completed: 0 prisoner(s) handed over to state intake."));
                Assert.Equal(2, world.PlayerOfficer.PrisonTransportsCompleted);
                // With every transfer complete, Y finds none and the count stays at 2.
                world.Press(Keys.Y);
                Assert.True(world.Said("No active prison transfer found."));
                Assert.Equal(2, world.PlayerOfficer.PrisonTransportsCompleted);
            }
        }
    }
}
