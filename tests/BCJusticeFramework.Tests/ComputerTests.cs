/*
 * Drives the in-vehicle computer through simulated key presses and checks the rendered screen
 * text, the pause state, spoken notifications and the files written under Config. The player must
 * be put in a vehicle after StartCore and before pressing P: on foot the computer refuses to open,
 * and it closes itself on the next tick once the player leaves the vehicle. Menu positions are
 * reached by counting Left, Right and Down presses, so reordering apps changes these sequences.
 */
using System.IO;
using System.Windows.Forms;
using Rage;
using Xunit;

namespace BCJusticeFramework.Tests
{
    public class ComputerTests
    {
        /// <summary>
        /// Drops carriage returns so expected text written with \n matches screen output that may
        /// use \r\n.
        /// </summary>
        private static string Normal(string text) { return text.Replace("\r", ""); }

        [Fact]
        public void ComputerOpensOnlyInAVehicleAndItsAppsOpenAndClose()
        {
            using (TestWorld world = new TestWorld())
            {
                world.StartCore();
                world.Press(Keys.P);
                Assert.True(world.Said("BCJF computer is available only inside your vehicle."));
                Assert.False(Game.IsPaused);
                Assert.DoesNotContain("BCJF COMPUTER OS", world.Screen);

                world.Player.CurrentVehicle = new Vehicle("police", world.Player.Position, 0f);
                world.Press(Keys.P);
                Assert.True(Game.IsPaused);
                Assert.Contains("\n  Career   Court   Email   Messages   Contacts\n", Normal(world.Screen));
                world.Press(Keys.Return);
                Assert.Contains("BCJF CAREER  v1.0.0\n  Officer: ", Normal(world.Screen));
                world.Press(Keys.Back, Keys.Down, Keys.Right, Keys.Return);
                Assert.Contains("BCJF OFFICER TRACKER  v1.0.0\n  Active Officer Units\n  1-ADAM-12 | Officer | Patrol | Available\n", Normal(world.Screen));
                world.Press(Keys.Back, Keys.Right, Keys.Right, Keys.Right, Keys.Return, Keys.Return, Keys.Return);
                Assert.True(world.Said("BCJF Report submitted: Arrest Report."));
                // Two Backs leave the report screens and five Lefts return to the first app; the
                // thirteen Downs below select the entry whose call reaches the sheriff desk.
                world.Press(Keys.Back, Keys.Back, Keys.Left, Keys.Left, Keys.Left, Keys.Left, Keys.Left, Keys.Return);
                for (int i = 0; i < 13; i++) world.Press(Keys.Down);
                world.Press(Keys.Return);
                Assert.Contains("Active Call: Blaine County Sheriff Desk", world.Screen);
                world.Press(Keys.Back);
                world.Press(Keys.Back, Keys.Back);
                Assert.False(Game.IsPaused);
                // The last screen log entry must be a clear, so closing removes the computer
                // display.
                Assert.StartsWith("[screen] cleared", world.Screen.Substring(world.Screen.LastIndexOf("[screen]")));

                world.Press(Keys.P);
                // The player leaves the vehicle with the computer open; one tick later it must
                // close and unpause.
                world.Player.CurrentVehicle = null;
                world.Ticks(1);
                Assert.True(world.Said("BCJF computer closed. Use the computer from inside your vehicle."));
                Assert.False(Game.IsPaused);
            }
        }

        [Fact]
        public void SettingsAreSavedAndUpdateCenterInstallsAListedUpdate()
        {
            using (TestWorld world = new TestWorld())
            {
                // The installed Court version is set to 1.9.0 before startup so the update list
                // has something to compare against.
                world.Write("<App id=\"Court\" version=\"1.9.0\" />", "Config", "computer_apps.xml");
                // Court 1.10.0 is expected to rank above 1.9.0, which a plain text comparison
                // would not give, and Email 0.9.0 is not expected to count, so two updates are
                // listed.
                world.Write("<App id=\"Court\" latestVersion=\"1.10.0\" />\n<App id=\"Email\" latestVersion=\"0.9.0\" />\n<App id=\"Messages\" latestVersion=\"3.0.0\" notes=\"New inbox\" />", "Config", "computer_available_updates.xml");
                world.StartCore();
                world.Player.CurrentVehicle = new Vehicle("police", world.Player.Position, 0f);
                string ini = world.Root("Config", "computer.ini");

                world.Press(Keys.P, Keys.Down, Keys.Down, Keys.Right, Keys.Right, Keys.Right, Keys.Return, Keys.Right);
                // A single Right in the settings screen is expected to set BackgroundIndex to 1
                // and write it to computer.ini at once.
                Assert.Contains("BackgroundIndex=1\n", File.ReadAllText(ini));
                world.Press(Keys.Down, Keys.Down, Keys.Down, Keys.Left);
                Assert.Contains("PauseGameWhenOpen=False\n", File.ReadAllText(ini));

                world.Press(Keys.Back, Keys.Right, Keys.Return);
                Assert.Contains("Updates Available: 2", world.Screen);
                Assert.Contains("> Court  1.9.0 -> 1.10.0 | Update available.", world.Screen);
                Assert.Contains("Messages  1.0.0 -> 3.0.0 | New inbox", world.Screen);
                // Down moves the selection from Court to Messages; installing it rewrites
                // computer_apps.xml with 3.0.0 while Court keeps 1.9.0.
                world.Press(Keys.Down, Keys.Return);
                string apps = File.ReadAllText(world.Root("Config", "computer_apps.xml"));
                Assert.Contains("id=\"Messages\" name=\"Messages\" version=\"3.0.0\"", apps);
                Assert.Contains("id=\"Court\" name=\"Court\" version=\"1.9.0\"", apps);
                Assert.Contains("Updates Available: 1", world.Screen);
            }
        }

        [Fact]
        public void BrowserSearchOpensTheAppItNamesAndAnOpenedEmailReadsRead()
        {
            using (TestWorld world = new TestWorld())
            {
                world.StartCore();
                world.Player.CurrentVehicle = new Vehicle("police", world.Player.Position, 0f);

                // Letters typed in the browser go into the search box.
                world.Press(Keys.P, Keys.Down, Keys.Down, Keys.Right, Keys.Right, Keys.Return, Keys.J, Keys.A, Keys.I, Keys.L);
                // P is typed into the search as well instead of closing the computer, as the jailp
                // assertion shows.
                world.Press(Keys.P);
                Assert.Contains("Search: jailp", world.Screen);
                // Back deletes the last character, leaving jail, which Return then opens as the
                // Jail app.
                world.Press(Keys.Back);
                world.Press(Keys.Return);
                Assert.Contains("BCJF JAIL  v1.0.0\n  Holding Cells\n  Cell 1 | 0/1 | Locked\n", Normal(world.Screen));

                world.Press(Keys.Back, Keys.Left, Keys.Left, Keys.Left, Keys.Left, Keys.Left, Keys.Left, Keys.Return);
                Assert.Contains("> [Unread] Welcome To BCJF Computer OS", world.Screen);
                world.Press(Keys.Return);
                Assert.Contains("Email: Welcome To BCJF Computer OS\n  From: BCJF System", Normal(world.Screen));
                // Opening and signing the attachment is expected to announce the signed document.
                world.Press(Keys.Return, Keys.Return);
                Assert.True(world.Said("BCJF Document signed: Attachment - Welcome To BCJF Computer OS."));
                world.Press(Keys.Down, Keys.Down, Keys.Return);
                Assert.Contains("Email: Welcome To BCJF Computer OS", world.Screen.Substring(world.Screen.LastIndexOf("[screen]")));
                world.Press(Keys.Back);
                // After viewing, the email is listed as Read and the next one stays Unread; the
                // state is saved by subject in computer_read_state.ini.
                Assert.Contains("> [Read] Welcome To BCJF Computer OS\n    [Unread] Dispatch Bulletin - Patrol Briefing", Normal(world.Screen));
                Assert.Contains("email:subject:Welcome To BCJF Computer OS", File.ReadAllText(world.Root("Config", "computer_read_state.ini")));
            }
        }
    }
}
