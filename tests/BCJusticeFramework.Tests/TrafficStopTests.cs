/*
 * Checks the traffic stop system one tick at a time through the simulated LSPDFR pullover flag.
 * Setting a pullover makes the next tick start a stop, which is recorded on the driver's profile
 * and the player officer, and nearby traffic is slowed. Clearing the flag ends the stop either at
 * once or after the officer is back in a vehicle, depending on the realism setting. The Traffic
 * Stop Actions menu, main menu item 1, sends orders to the suspect, shown as logged native calls
 * and radio lines, and asks catalog questions whose answers appear as subtitles.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BCJusticeFramework.Models;
using BCJusticeFramework.Systems;
using LSPD_First_Response.Mod.API;
using Rage;
using Xunit;

namespace BCJusticeFramework.Tests
{
    public class TrafficStopTests
    {
        [Fact]
        public void PulloverStopSlowsTrafficAndClearsOnceTheOfficerIsBackInAVehicle()
        {
            using (TestWorld world = new TestWorld())
            using (ApiEvents events = new ApiEvents())
            {
                var core = world.StartCore();
                Ped driver = world.PullOver();
                // Three cars round the stopped driver: one fast at 10 units, one already slow at
                // the same distance, and one fast but 100 units away.
                Vehicle fast = new Vehicle("asea", driver.Position + new Vector3(10f, 0f, 0f), 0f) { Speed = 30f };
                Vehicle slow = new Vehicle("asea", driver.Position + new Vector3(-10f, 0f, 0f), 0f) { Speed = 5f };
                Vehicle far = new Vehicle("asea", driver.Position + new Vector3(100f, 0f, 0f), 0f) { Speed = 30f };
                world.Ticks(1);

                CivilianProfile civ = core.TrafficStops.CurrentCivilian;
                Assert.Equal(TrafficStopState.Active, core.TrafficStops.State);
                Assert.Equal(1, civ.TimesStopped);
                TrafficStopRecord record = civ.StopHistory.Single();
                Assert.Equal("PLAYER", record.OfficerId);
                Assert.Equal("Active", record.Outcome);
                // The player officer's count rises as soon as the stop starts.
                Assert.Equal(1, world.PlayerOfficer.TrafficStopsCompleted);
                // Only the near fast car is cut, from 30 to 8; the slow car keeps 5 and the far
                // one keeps 30.
                Assert.Equal(8f, fast.Speed);
                Assert.Equal(5f, slow.Speed);
                Assert.Equal(30f, far.Speed);

                Functions.SetPullover(null);
                world.Ticks(1);
                // With the return required, ending the pullover only moves the state on, and the
                // record stays open with Ended unset.
                Assert.Equal(TrafficStopState.OfficerReturningToVehicle, core.TrafficStops.State);
                Assert.Equal(default(DateTime), record.Ended);

                // Putting the player in a vehicle lets the next tick clear the stop and close the
                // record.
                world.Player.CurrentVehicle = new Vehicle("police", world.Player.Position, 0f);
                world.Ticks(1);
                Assert.Equal(TrafficStopState.Cleared, core.TrafficStops.State);
                Assert.Equal("Cleared after officer returned to vehicle", record.Outcome);
                // The slowed car's TopSpeed reads 120 once the stop is cleared.
                Assert.Equal(120f, fast.TopSpeed);
                // Each stop event is raised exactly once over the whole stop.
                Assert.Equal(new[] { "TrafficStopStarted:" + civ.Id, "TrafficStopEnded:" + civ.Id }, events.Raised.Where(e => e.StartsWith("TrafficStop")));

                // The same driver pulled over again keeps one profile.
                Functions.SetPullover(driver);
                world.Ticks(1);
                Assert.Same(civ, core.TrafficStops.CurrentCivilian);
                Assert.Equal(2, civ.TimesStopped);
            }
        }

        [Fact]
        public void StopWithoutAReadableSuspectIsStillRecordedAndClearsAtOnceWhenConfigured()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore("[Realism]", "RequireOfficerReturnToVehicle=false");
                // The driver is deleted before the first tick, yet the stop still gets a profile
                // and is counted.
                world.PullOver().Delete();
                world.Ticks(1);
                CivilianProfile civ = core.TrafficStops.CurrentCivilian;
                Assert.NotNull(civ);
                Assert.Equal(1, civ.TimesStopped);

                // With RequireOfficerReturnToVehicle off, ending the pullover clears the stop on
                // the next tick with the plain outcome Cleared.
                Functions.SetPullover(null);
                world.Ticks(1);
                Assert.Equal(TrafficStopState.Cleared, core.TrafficStops.State);
                Assert.Equal("Cleared", civ.StopHistory.Single().Outcome);
            }
        }

        [Fact]
        public void ActionsMenuCommandsOrderTheSuspectAndLeaveSceneReleasesThem()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore();
                Ped driver = world.PullOver();
                world.Ticks(1);
                CivilianProfile civ = core.TrafficStops.CurrentCivilian;
                // The actions menu opens on its first item, and each Down then Return below
                // selects the next command, from step out through to leave scene.
                world.MainMenu(1);

                world.Press(Keys.Down, Keys.Return);
                Assert.Contains("[native] TASK_LEAVE_VEHICLE(" + driver, world.Screen);
                Assert.True(world.Said("Subject ordered to step out of the vehicle."));
                world.Press(Keys.Down, Keys.Return);
                Assert.Contains("[native] TASK_GO_TO_ENTITY(" + driver + ", " + world.Player, world.Screen);
                Assert.True(world.Said("Subject ordered to follow you."));
                world.Press(Keys.Down, Keys.Return);
                Assert.Contains("[native] TASK_STAND_STILL(" + driver, world.Screen);
                Assert.True(world.Said("Subject ordered to stop here."));
                world.Press(Keys.Down, Keys.Return);
                Assert.Contains("[native] TASK_ENTER_VEHICLE(" + driver, world.Screen);
                Assert.True(world.Said("Subject ordered to return to the vehicle."));
                world.Press(Keys.Down, Keys.Return);
                Assert.Contains("[native] TASK_VEHICLE_DRIVE_WANDER(" + driver, world.Screen);
                // Leave scene sends the driver off, drops the current civilian and closes the
                // record as Released.
                Assert.True(world.Said("Traffic stop cleared. Driver released from the scene."));
                Assert.Null(core.TrafficStops.CurrentCivilian);
                Assert.Equal("Released", civ.StopHistory.Single().Outcome);
            }
        }

        [Fact]
        public void CommandsAnswerWhenThereIsNoSuspectOrItIsOnFoot()
        {
            using (TestWorld world = new TestWorld())
            {
                world.StartCore();
                world.MainMenu(1);
                // With no pullover, each of the four Down and Return pairs runs one of the second
                // to fifth commands, and each answers on the radio.
                for (int i = 0; i < 4; i++) world.Press(Keys.Down, Keys.Return);
                Assert.Equal(4, world.Count("RADIO: No active traffic stop suspect found."));

                Ped walker = new Ped("a_m_y_business_01", new Vector3(0f, 3f, 0f), 0f);
                // A pulled-over ped with no vehicle. The cursor is still on the fifth item, return
                // to the vehicle.
                Functions.SetPullover(walker);
                world.Ticks(1);
                world.Press(Keys.Return);
                Assert.True(world.Said("No subject vehicle found for this traffic stop."));
                // Three Ups reach step out, which only reports that the ped is on foot and issues
                // no native.
                world.Press(Keys.Up, Keys.Up, Keys.Up, Keys.Return);
                Assert.True(world.Said("Subject is already out of the vehicle."));
                Assert.DoesNotContain("TASK_LEAVE_VEHICLE", world.Screen);
            }
        }

        [Fact]
        public void AskedQuestionIsShownAndThenOneOfItsResponses()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore();
                // The first question of the first dialogue category, read from the loaded catalog.
                DialogueQuestion question = core.Catalogs.Dialogue.Categories[0].Questions[0];
                world.MainMenu(1);
                // Three Returns, each on a first entry, reach that question.
                world.Press(Keys.Return, Keys.Return, Keys.Return);
                // The reply comes with game frames alone, without core ticks, so frames are run
                // until the Subject line shows.
                world.FramesUntil("[subtitle] Subject: ");

                string screen = world.Screen;
                int asked = screen.IndexOf("[subtitle] Officer: " + question.Text);
                int answered = screen.IndexOf("[subtitle] Subject: ");
                Assert.True(asked >= 0 && answered > asked);
                // 20 is the length of the [subtitle] Subject: prefix, and the rest of that line is
                // the answer.
                string answer = screen.Substring(answered + 20).Split('\n')[0].TrimEnd('\r');
                Assert.Contains(answer, question.Responses);
            }
        }
    }
}
