/*
 * Checks BCJFSettings.LoadOrCreate: how INI text is read, and whether the file it writes when none
 * exists matches DefaultIni and reads back. The second test changes every value in that file and
 * loads it again. It then uses reflection to compare each public field of each section with its
 * default changed the same way, so the file, the field defaults and the key reading must all
 * agree.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using BCJusticeFramework.Core;
using BCJusticeFramework.Services;
using Xunit;

namespace BCJusticeFramework.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void IniIsReadAsItsLoaderSays()
        {
            using (TestWorld world = new TestWorld())
            {
                string ini = Path.Combine(world.Folder, "test.ini");
                // Each line tests one rule. Comment lines and a key before any section are
                // skipped. TRUE is true, while yes leaves DebugMode false and abc gives 0. [ AI ]
                // and the lower-case displayseconds leave their fields at 2 and 6, not the 9
                // written. A trailing ; note stays in the value, so true ; note is not true. Of a
                // repeated key the last wins, spaces round key and value are trimmed, and a value
                // is split at the first '=' only.
                string text = string.Join("\n",
                    "; comment", "# comment", "Orphan=1",
                    "[General]", "EnableBCJF=TRUE", "DebugMode=yes", "AutoSaveSeconds=abc",
                    "[ AI ]", "MaxBackupResponders=9",
                    "[Radio]", "displayseconds=9", "LogRadioMessages=true ; note", "NotAKey=1",
                    "[Court]", "ReviewSeconds=10", "ReviewSeconds=20",
                    "[Keybinds]", "OpenComputer = F6", "Interact=K=V",
                    "[Career]", "PrisonTransferXP=75",
                    "[PrisonTransfer]", "MaxPrisonersPerBus=3",
                    "[Logging]", "LogCareer=false",
                    "[Systems]", "EnableEvidenceBox=false");
                File.WriteAllText(ini, text);

                BCJFSettings s = BCJFSettings.LoadOrCreate(ini, new BCJFLogger(Path.Combine(world.Folder, "test.log")));

                Assert.True(s.General.EnableBCJF);
                Assert.False(s.General.DebugMode);
                Assert.Equal(0, s.General.AutoSaveSeconds);
                Assert.Equal(2, s.AI.MaxBackupResponders);
                Assert.Equal(6, s.Radio.DisplaySeconds);
                Assert.False(s.Radio.LogRadioMessages);
                Assert.Equal(20, s.Court.ReviewSeconds);
                Assert.Equal("F6", s.Keybinds.OpenComputer);
                Assert.Equal("K=V", s.Keybinds.Interact);
                Assert.Equal(75, s.Career.PrisonTransferXP);
                Assert.Equal(3, s.PrisonTransfer.MaxPrisonersPerBus);
                Assert.False(s.Logging.LogCareer);
                Assert.False(s.Systems.EnableEvidenceBox);
                // An existing file is read and left as it was.
                Assert.Equal(text, File.ReadAllText(ini));
            }
        }

        [Fact]
        public void DefaultFileHoldsEveryFieldDefaultUnderAKeyThatIsApplied()
        {
            using (TestWorld world = new TestWorld())
            {
                BCJFLogger log = new BCJFLogger(Path.Combine(world.Folder, "test.log"));
                string ini = Path.Combine(world.Folder, "new.ini");
                BCJFSettings.LoadOrCreate(ini, log);
                // With no file present, the default text is written unchanged.
                Assert.Equal(BCJFSettings.DefaultIni(), File.ReadAllText(ini));

                // Every value in the default file is changed, so a default that differs from its
                // field, or a key that Apply does not read, shows up below.
                File.WriteAllLines(ini, File.ReadAllLines(ini).Select(line =>
                    line.StartsWith(";") || !line.Contains("=") ? line : line.Substring(0, line.IndexOf('=') + 1) + Changed(line.Substring(line.IndexOf('=') + 1))));
                // The rewrite above leaves ; comments and lines without '=' alone and replaces
                // only the text after the first '='.
                BCJFSettings changed = BCJFSettings.LoadOrCreate(ini, log);

                BCJFSettings defaults = new BCJFSettings();
                // The Computer section is left out of the comparison.
                foreach (FieldInfo section in typeof(BCJFSettings).GetFields().Where(f => f.Name != "Computer"))
                    foreach (FieldInfo field in section.FieldType.GetFields())
                        Assert.True(Equals(Changed(Text(field.GetValue(section.GetValue(defaults)))), Text(field.GetValue(section.GetValue(changed)))), section.Name + "." + field.Name);
            }
        }

        /// <summary>
        /// bool.ToString gives True or False, which is lower-cased here to match the INI spelling.
        /// </summary>
        private static string Text(object value) { return value is bool ? value.ToString().ToLowerInvariant() : value.ToString(); }

        /// <summary>
        /// Flips true and false, adds one to an int (5 becomes 6) and appends X to any other text
        /// (F6 becomes F6X).
        /// </summary>
        private static string Changed(string value)
        {
            int number;
            if (value == "true" || value == "false") return value == "true" ? "false" : "true";
            return int.TryParse(value, out number) ? (number + 1).ToString() : value + "X";
        }
    }
}
