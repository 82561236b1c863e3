/*
 * Drives RadioSystem on its own by calling Tick by hand, with default settings and a log in the
 * test folder. Pushed messages wait in a queue and are shown one per cooldown. While the network
 * is off, a push is dropped rather than held.
 */
using System.IO;
using BCJusticeFramework.Core;
using BCJusticeFramework.Services;
using BCJusticeFramework.Systems;
using Xunit;

namespace BCJusticeFramework.Tests
{
    public class RadioTests
    {
        [Fact]
        public void QueuedMessagesShowOneAtATimeAfterTheCooldown()
        {
            using (TestWorld world = new TestWorld())
            {
                BCJFSettings settings = new BCJFSettings();
                RadioSystem radio = new RadioSystem(settings, new BCJFLogger(Path.Combine(world.Folder, "test.log")));
                radio.Push("one");
                radio.Push("two");

                // The first tick shows the first message at once. The next 360 ticks keep the
                // second one back, and the tick after them shows it.
                radio.Tick();
                Assert.Contains("[notification] BCJF Radio: one", world.Screen);
                for (int i = 0; i < 360; i++) radio.Tick();
                Assert.DoesNotContain("BCJF Radio: two", world.Screen);
                radio.Tick();
                Assert.Contains("[notification] BCJF Radio: two", world.Screen);
            }
        }

        [Fact]
        public void NothingIsSentOrHeldWhileTheNetworkIsOff()
        {
            using (TestWorld world = new TestWorld())
            {
                BCJFSettings settings = new BCJFSettings();
                settings.Radio.EnableRadioNetwork = false;
                RadioSystem radio = new RadioSystem(settings, new BCJFLogger(Path.Combine(world.Folder, "test.log")));
                // The message is pushed and ticked while the network is off, so turning it back on
                // leaves nothing to show.
                radio.Push("lost");
                radio.Tick();
                settings.Radio.EnableRadioNetwork = true;
                radio.Tick();
                Assert.DoesNotContain("lost", world.Screen);
            }
        }
    }
}
