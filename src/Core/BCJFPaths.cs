/*
 * Builds every folder and file path the plugin uses from one root, and creates the folder tree on
 * disk. Root is a relative path, so it resolves against the process's current directory. Every
 * other property recomputes from Root on each read, so reassigning Root moves all of them at once.
 */
using System.IO;

namespace BCJusticeFramework.Core
{
    public sealed class BCJFPaths
    {
        public string Root = Path.Combine("Plugins", "LSPDFR", "BCJusticeFramework");
        public string Config { get { return Path.Combine(Root, "Config"); } }
        public string Data { get { return Path.Combine(Root, "Data"); } }
        public string Logs { get { return Path.Combine(Root, "Logs"); } }
        public string Mugshots { get { return Path.Combine(Root, "Mugshots"); } }
        public string ComputerAssets { get { return Path.Combine(Root, "ComputerAssets"); } }
        public string IniFile { get { return Path.Combine(Config, "BCJusticeFramework.ini"); } }
        public string CitationsXml { get { return Path.Combine(Config, "citations.xml"); } }
        public string ChargesXml { get { return Path.Combine(Config, "charges.xml"); } }
        public string WarningsXml { get { return Path.Combine(Config, "warnings.xml"); } }
        public string DialogueXml { get { return Path.Combine(Config, "dialogue.xml"); } }
        public string LogFile { get { return Path.Combine(Logs, "BCJF.log"); } }
        public string CiviliansDb { get { return Path.Combine(Data, "CivilianProfiles.xml"); } }
        public string OfficersDb { get { return Path.Combine(Data, "OfficerProfiles.xml"); } }
        public string CourtDb { get { return Path.Combine(Data, "CourtCases.xml"); } }
        public string JailDb { get { return Path.Combine(Data, "JailCells.xml"); } }

        /// <summary>
        /// CreateDirectory does nothing for a folder that already exists, so this can run on every
        /// start. It should run before logging or saving, because the logger's file append and the
        /// database's File.Create throw when their folder is missing, and those errors are only
        /// dropped or logged.
        /// </summary>
        public void EnsureFolders()
        {
            Directory.CreateDirectory(Root);
            Directory.CreateDirectory(Config);
            Directory.CreateDirectory(Data);
            Directory.CreateDirectory(Logs);
            Directory.CreateDirectory(Mugshots);
            Directory.CreateDirectory(Path.Combine(Root, "Records"));
            Directory.CreateDirectory(Path.Combine(Root, "Jail"));
            Directory.CreateDirectory(Path.Combine(Root, "Backups"));
        }
    }
}
