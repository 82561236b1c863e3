/*
 * Covers the plug-in's lifecycle and the core's autosave and master switch. Initialize starts the
 * core on its own fiber, so the first test pumps game frames until the core reports running, and
 * Finally stops it and writes the records. The other tests start the core directly through
 * TestWorld, where each tick is one Core.Tick plus one frame, and they count ticks to time the
 * autosave.
 */
using System.IO;
using System.Threading;
using BCJusticeFramework.Models;
using Xunit;

namespace BCJusticeFramework.Tests
{
    public class PluginTests
    {
        [Fact]
        public void InitializeStartsTheCoreOnItsFiberAndFinallySaves()
        {
            using (TestWorld world = new TestWorld())
            {
                BCJusticeFrameworkPlugin plugin = new BCJusticeFrameworkPlugin();
                plugin.Initialize();
                try
                {
                    // Up to 400 frames, each followed by a 10 ms sleep, give the fiber time to
                    // start the core.
                    for (int i = 0; i < 400 && !BCJusticeFrameworkPlugin.Core.IsRunning; i++)
                    {
                        world.Frames(1);
                        Thread.Sleep(10);
                    }
                    Assert.True(BCJusticeFrameworkPlugin.Core.IsRunning);
                    Assert.Contains("BCJF loaded successfully.", world.Screen);
                    // 181 frames outlast the 180-tick startup grace that StartCore also runs.
                    world.Frames(181);

                    foreach (string file in new[] { "BCJusticeFramework.ini", "citations.xml", "charges.xml", "warnings.xml", "dialogue.xml", "ranks.xml" })
                        Assert.True(File.Exists(world.Root("Config", file)), file);
                    foreach (string file in new[] { "CivilianProfiles.xml", "OfficerProfiles.xml", "CourtCases.xml", "JailCells.xml" })
                        Assert.True(File.Exists(world.Root("Data", file)), file);
                    Assert.Contains("BCJF_API_Guide.txt", world.Screen);
                    Assert.Contains("CourtCaseFinalized(CourtCase case)", File.ReadAllText(world.Root("BCJF_API_Guide.txt")));

                    // A record made after startup gives the final save a profile to show.
                    BCJusticeFrameworkPlugin.Core.Database.CreateRandomCivilian();
                }
                finally
                {
                    // Also on a failure, so the core's fiber does not run on into other tests.
                    plugin.Finally();
                    // One more frame lets the fiber act on the stop.
                    world.Frames(1);
                }
                Assert.False(BCJusticeFrameworkPlugin.Core.IsRunning);
                Assert.Contains("<CivilianProfile>", File.ReadAllText(world.Root("Data", "CivilianProfiles.xml")));
            }
        }

        [Fact]
        public void AutosaveWritesChangesOnceTheIntervalHasPassed()
        {
            using (TestWorld world = new TestWorld())
            {
                // The officer tracker marks the records changed on every cycle, so it is off here.
                var core = world.StartCore("[General]", "AutoSaveSeconds=5", "[Systems]", "EnableOfficerTracker=false");
                string civilians = world.Root("Data", "CivilianProfiles.xml");
                core.Database.CreateRandomCivilian();

                // At the 60 ticks per second these counts imply, 5 seconds are 300 ticks. After
                // 300 ticks past startup the file still has no profile, and tick 301 writes it.
                world.Ticks(300);
                Assert.DoesNotContain("<CivilianProfile>", File.ReadAllText(civilians));
                world.Ticks(1);
                Assert.Contains("<CivilianProfile>", File.ReadAllText(civilians));

                // Nothing changed since that save: the next interval writes nothing.
                File.Delete(civilians);
                world.Ticks(301);
                Assert.False(File.Exists(civilians));
            }
        }

        [Fact]
        public void MasterSwitchOffRunsNoSystem()
        {
            using (TestWorld world = new TestWorld())
            {
                // With EnableBCJF=false, 200 ticks pass without any notification or any officer
                // unit.
                var core = world.StartCore("[General]", "EnableBCJF=false");
                world.Ticks(200);
                Assert.DoesNotContain("[notification]", world.Screen);
                Assert.Empty(core.Database.Officers.Units);
            }
        }
    }
}
