using System.IO;
using System.Threading;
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
                for (int i = 0; i < 400 && (BCJusticeFrameworkPlugin.Core.Paths == null || !BCJusticeFrameworkPlugin.Core.IsRunning); i++)
                {
                    world.Frames(1);
                    Thread.Sleep(10);
                }

                Assert.True(BCJusticeFrameworkPlugin.Core.IsRunning);
                Assert.Contains("BCJF loaded successfully.", world.Screen);
                foreach (string file in new[] { "BCJusticeFramework.ini", "citations.xml", "charges.xml", "warnings.xml", "dialogue.xml" })
                    Assert.True(File.Exists(world.Root("Config", file)), file);
                string officers = world.Root("Data", "OfficerProfiles.xml");
                File.Delete(officers);

                plugin.Finally();
                Assert.False(BCJusticeFrameworkPlugin.Core.IsRunning);
                Assert.True(File.Exists(officers));
            }
        }
    }
}
