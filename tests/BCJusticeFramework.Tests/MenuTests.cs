/*
 * Checks the core's menus by pressing keys through TestWorld and reading the captured console
 * text. Each menu, help page and notification is printed there with a tag such as [menu] or
 * [help]. F9 opens the main menu, F8 opens the traffic stop profile and F7 opens the court viewer;
 * the profile and court screens pause the game until they are closed. Screen holds all output so
 * far, so a Contains also matches anything printed earlier, and \r is dropped before multi-line
 * matches.
 */
using System.Windows.Forms;
using BCJusticeFramework.Models;
using Rage;
using Xunit;

namespace BCJusticeFramework.Tests
{
    public class MenuTests
    {
        [Fact]
        public void MainMenuItemsOpenTheirScreens()
        {
            using (TestWorld world = new TestWorld())
            {
                world.StartCore();
                world.Press(Keys.F9);
                Assert.Contains("[menu] BCJF | BC JUSTICE FRAMEWORK\n  > Traffic Stop Profile\n    Traffic Stop Actions\n    Officer Profile\n    Civilian Profile\n    Citation Builder\n    Warning Builder\n    Arrest Report Builder\n    Court Cases\n    Investigation Tools\n", world.Screen.Replace("\r", ""));

                // From the first item, two Downs reach Officer Profile, the third entry.
                world.Press(Keys.Down, Keys.Down, Keys.Return);
                Assert.Contains("[menu] Officer | BCJF OFFICER PROFILE\n  > Name\n", world.Screen.Replace("\r", ""));
                Assert.Contains("-- Police Cadet Miles", world.Screen);
                // The main menu reopens on the item chosen last, so one Down from Officer Profile
                // selects Civilian Profile.
                world.Press(Keys.F9, Keys.Down, Keys.Return);
                Assert.Contains("[menu] Civilian | ", world.Screen);
                // Four Downs from Civilian Profile land on Court Cases, the eighth item.
                world.Press(Keys.F9, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Return);
                Assert.Contains("[menu] Court | PENDING / FINALIZED CASES", world.Screen);

                // The first Down from Court Cases reaches the ninth and last item, and the second
                // wraps round to Traffic Stop Profile.
                world.Press(Keys.F9, Keys.Down, Keys.Down, Keys.Return);
                Assert.Contains("[menu] Traffic Stop | ", world.Screen);
                Assert.True(Game.IsPaused);
                // Here Up then Return closes the profile, which ends the pause.
                world.Press(Keys.Up, Keys.Return);
                Assert.False(Game.IsPaused);
            }
        }

        [Fact]
        public void ProfileMenuPausesUntilClosedAndCourtViewerPagesThroughCases()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore();
                world.Press(Keys.F8);
                Assert.Contains("[menu] Traffic Stop | ", world.Screen);
                Assert.True(Game.IsPaused);
                world.Press(Keys.Back);
                Assert.False(Game.IsPaused);

                // With two cases and one case per page, the court viewer shows two pages.
                core.Database.AddCourtCase(new CourtCase { CivilianId = "first", Status = "Scheduled" });
                core.Database.AddCourtCase(new CourtCase { CivilianId = "second", Status = "Finalized" });
                world.Press(Keys.F7);
                Assert.True(Game.IsPaused);
                Assert.Contains("[help] BCJF Court [1/2]\nfirst | Scheduled", world.Screen.Replace("\r", ""));
                world.Press(Keys.Down);
                Assert.Contains("[help] BCJF Court [2/2]\nsecond | Finalized", world.Screen.Replace("\r", ""));
                // A case removed straight from the list shows up on the next tick, when the viewer
                // recounts to [1/1].
                core.Database.Court.Cases.RemoveAt(1);
                world.Ticks(1);
                Assert.Contains("[help] BCJF Court [1/1]\nfirst | Scheduled", world.Screen.Replace("\r", ""));
                // Down on the only page still shows the first case, and Return then shows that
                // case as a notification.
                world.Press(Keys.Down, Keys.Return);
                Assert.Contains("[notification] BCJF Court Case\nfirst\n", world.Screen.Replace("\r", ""));
                world.Press(Keys.Back);
                Assert.False(Game.IsPaused);
            }
        }
    }
}
