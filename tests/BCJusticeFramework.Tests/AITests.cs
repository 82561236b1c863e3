/*
 * Drives the AI side of the core in a test world: AI traffic stops and what each outcome records,
 * the timing of the world-activity simulation, a roadside stop scene from spawn to expiry, and the
 * cap on backup responders. Each test starts its own core, some with an [AI] setting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BCJusticeFramework.Models;
using BCJusticeFramework.Systems;
using Rage;
using Xunit;

namespace BCJusticeFramework.Tests
{
    public class AITests
    {
        [Fact]
        public void AIStopEndsInAWarningACitationOrAnArrestWithACourtCase()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore();
                HashSet<string> outcomes = new HashSet<string>();
                // Many stops are run so that all three outcomes turn up, which the count check
                // after the loop needs; each blank civilian must get exactly one stop and one
                // evidence result.
                for (int i = 0; i < 150; i++)
                {
                    CivilianProfile civ = new CivilianProfile { Id = "civ" + i };
                    core.AIAutomation.RunAITrafficStop(civ);
                    TrafficStopRecord stop = civ.StopHistory.Single();
                    string found = civ.Evidence.Single().Result;
                    outcomes.Add(stop.Outcome);
                    Assert.Equal("AI", stop.OfficerId);
                    Assert.NotEqual(default(DateTime), stop.Ended);
                    if (stop.Outcome == "Warning issued")
                    {
                        Assert.Equal("Nothing", found);
                        Assert.Equal("AI", civ.Warnings.Single().OfficerId);
                    }
                    else if (stop.Outcome == "Arrest made")
                    {
                        Assert.True(AIEvidenceGenerator.IsArrestable(found));
                        string charge = civ.Arrests.Single().Charges.Single().Name;
                        // A Fake ID result must lead to a False Identification charge; any other
                        // arrestable result must appear in the charge name once "Illegal " is
                        // taken out of it.
                        Assert.Contains(found == "Fake ID" ? "False Identification" : found.Replace("Illegal ", ""), charge);
                        // Same checks identity: the civilian's court case must hold the very
                        // arrest record object, not an equal one.
                        Assert.Same(civ.Arrests[0], core.Database.Court.Cases.Single(c => c.CivilianId == civ.Id).ArrestReport);
                    }
                    else
                    {
                        Assert.Equal("Citation issued", stop.Outcome);
                        Assert.False(AIEvidenceGenerator.IsArrestable(found) || found == "Nothing");
                        Assert.Equal("Speeding", civ.Citations.Single().Group);
                    }
                }
                Assert.Equal(3, outcomes.Count);
                OfficerProfile ai = core.Database.GetOrCreateOfficer("AI");
                Assert.Equal(150, ai.TrafficStopsCompleted);
                Assert.Equal(core.Database.Court.Cases.Count, ai.ArrestsMade);
            }
        }

        [Fact]
        public void SimulationActsOnceItsIntervalHasPassed()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore("[AI]", "WorldActivitySeconds=10");
                int before = world.Count("RADIO: ");
                // Ticks run back to back without any waiting, yet 600 of them must stay short of
                // the 10-second interval and the next one must pass it.
                for (int i = 0; i < 600; i++) core.AISimulation.Tick();
                Assert.Equal(before, world.Count("RADIO: "));
                core.AISimulation.Tick();
                Assert.True(world.Count("RADIO: ") > before);
            }
        }

        [Fact]
        public void RoadsideSceneSpawnsAndIsCleanedUpWhenItExpires()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore();
                CivilianProfile civ = core.Database.CreateRandomCivilian();
                core.AIWorldScenes.TrySpawnTrafficStopScene(civ);

                // Entities come in creation order, peds other than the player before vehicles, so
                // scene[1] is the second ped and scene[3] the second vehicle, which must stand 2
                // units apart.
                Entity[] scene = World.GetAllPeds().Where(p => p != world.Player).Cast<Entity>().Concat(World.GetAllVehicles()).ToArray();
                Assert.Equal(new[] { "s_m_y_cop_01", "a_m_y_business_01", "police", "asea" }, scene.Select(e => e.Model.Name));
                Assert.All(scene, e => Assert.True(e.IsPersistent));
                Assert.Equal(2f, scene[1].DistanceTo(scene[3].Position), 3);
                Assert.Equal("AI Traffic Stop", civ.StopHistory.Single().StopType);
                Assert.True(world.Said("AI unit is conducting a visible roadside traffic stop nearby."));

                core.AIWorldScenes.Tick();
                Assert.All(scene, e => Assert.True(e.Exists()));
                // The private _scenes list and each scene's Created field are reached by
                // reflection and dated 121 seconds back, so the next Tick treats every scene as
                // expired; renaming either field breaks this test.
                FieldInfo scenes = core.AIWorldScenes.GetType().GetField("_scenes", BindingFlags.NonPublic | BindingFlags.Instance);
                foreach (object s in (IEnumerable)scenes.GetValue(core.AIWorldScenes))
                    s.GetType().GetField("Created").SetValue(s, DateTime.Now.AddSeconds(-121));
                core.AIWorldScenes.Tick();
                Assert.All(scene, e => Assert.False(e.Exists()));
            }
        }

        [Fact]
        public void BackupIsRefusedPastTheCap()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore("[AI]", "MaxBackupResponders=1");
                // With the cap at 1 the first request is answered by one unit and the second is
                // refused.
                core.Backup.RequestBackup("traffic backup", false);
                core.Backup.RequestBackup("traffic backup", true);
                Assert.True(world.Said("Player requesting traffic backup. One nearby unit is responding."));
                Assert.True(world.Said("No units currently available for traffic backup."));
            }
        }
    }
}
