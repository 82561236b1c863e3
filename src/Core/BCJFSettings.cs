/*
 * Reads a sectioned key=value text file into typed setting groups, writing a default file first
 * when none exists. LoadOrCreate parses the file line by line, tracks the current section and
 * passes each pair to Apply. Apply matches the combined section.key against a fixed list and
 * converts the value with Bool or Int. Every field starts with a default in its initializer, so
 * keys missing from the file keep those values and unknown keys are ignored. The default text and
 * the initializers hold the same values and have to be kept in step.
 */
using System;
using System.IO;
using BCJusticeFramework.Services;

namespace BCJusticeFramework.Core
{
    /// <summary>
    /// Single-file INI settings loader.
    /// </summary>
    public sealed class BCJFSettings
    {
        /// <summary>
        /// Each group is created along with the object, so callers never see a null group even when
        /// a whole section is missing from the file.
        /// </summary>
        public GeneralSettings General = new GeneralSettings();
        public SystemSettings Systems = new SystemSettings();
        public AISettings AI = new AISettings();
        public RadioSettings Radio = new RadioSettings();
        public RealismSettings Realism = new RealismSettings();
        public CourtSettings Court = new CourtSettings();
        public KeybindSettings Keybinds = new KeybindSettings();
        public CareerSettings Career = new CareerSettings();
        public LoggingSettings Logging = new LoggingSettings();
        public PrisonTransferSettings PrisonTransfer = new PrisonTransferSettings();
        public ComputerSettings Computer = new ComputerSettings();

        /// <summary>
        /// Exceptions from reading or writing the file are not caught here. On a first run the
        /// default text is written and then read back through the same parser. log is used after
        /// parsing, so it must not be null.
        /// </summary>
        public static BCJFSettings LoadOrCreate(string path, BCJFLogger log)
        {
            if (!File.Exists(path)) File.WriteAllText(path, DefaultIni());
            BCJFSettings settings = new BCJFSettings();
            // Stays empty until a header is seen, so pairs above the first header become keys like
            // ".EnableBCJF" and match no case.
            string section = "";
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                // A comment line must start with ; or # after trimming. A trailing ; after a value
                // is not stripped and becomes part of the value, so "EnableBCJF=true ; note" reads
                // as false.
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#")) continue;
                // Trim removes only the brackets: "[ General ]" yields " General ", so none of
                // that section's keys match, while "[[General]]" still yields General.
                if (line.StartsWith("[") && line.EndsWith("]")) { section = line.Trim('[', ']'); continue; }
                // Splits at the first = only, so a value may itself contain =. A line with no = is
                // skipped.
                string[] parts = line.Split(new[] { '=' }, 2);
                if (parts.Length != 2) continue;
                // A key that appears twice in the file is applied twice, so the last occurrence
                // wins.
                settings.Apply(section, parts[0].Trim(), parts[1].Trim());
            }
            log.Info("INI loaded: " + path);
            return settings;
        }

        /// <summary>
        /// Matching is ordinal and case-sensitive on both section and key, so "general.enablebcjf"
        /// is ignored and the field keeps its earlier value. Keybind values are stored as raw
        /// strings, with no check that they name a real key.
        /// </summary>
        private void Apply(string section, string key, string value)
        {
            switch (section + "." + key)
            {
                case "General.EnableBCJF": General.EnableBCJF = Bool(value); break;
                case "General.DebugMode": General.DebugMode = Bool(value); break;
                // Stored as parsed with no range check here. The plugin's auto-save step raises
                // any value below 5 to 5.
                case "General.AutoSaveSeconds": General.AutoSaveSeconds = Int(value); break;

                case "Systems.EnableTrafficStops": Systems.EnableTrafficStops = Bool(value); break;
                case "Systems.EnableCitations": Systems.EnableCitations = Bool(value); break;
                case "Systems.EnableWarnings": Systems.EnableWarnings = Bool(value); break;
                case "Systems.EnableArrestReports": Systems.EnableArrestReports = Bool(value); break;
                case "Systems.EnableCourtSystem": Systems.EnableCourtSystem = Bool(value); break;
                case "Systems.EnableJailSystem": Systems.EnableJailSystem = Bool(value); break;
                case "Systems.EnableMugshots": Systems.EnableMugshots = Bool(value); break;
                case "Systems.EnablePersistentRecords": Systems.EnablePersistentRecords = Bool(value); break;
                case "Systems.EnableDialogue": Systems.EnableDialogue = Bool(value); break;
                case "Systems.EnableTrafficStopMenu": Systems.EnableTrafficStopMenu = Bool(value); break;
                case "Systems.EnableCareerSystem": Systems.EnableCareerSystem = Bool(value); break;
                case "Systems.EnableOfficerTracker": Systems.EnableOfficerTracker = Bool(value); break;
                case "Systems.EnablePrisonerCustody": Systems.EnablePrisonerCustody = Bool(value); break;
                case "Systems.EnablePrisonTransfers": Systems.EnablePrisonTransfers = Bool(value); break;
                case "Systems.EnableEvidenceBox": Systems.EnableEvidenceBox = Bool(value); break;
                case "Systems.EnableComputer": Systems.EnableComputer = Bool(value); break;

                case "AI.EnableAIOfficers": AI.EnableAIOfficers = Bool(value); break;
                case "AI.EnableAIStops": AI.EnableAIStops = Bool(value); break;
                case "AI.EnableAIArrests": AI.EnableAIArrests = Bool(value); break;
                case "AI.EnableAITransport": AI.EnableAITransport = Bool(value); break;
                case "AI.EnableAIPrisonerRelease": AI.EnableAIPrisonerRelease = Bool(value); break;
                case "AI.EnableAIWorldScenes": AI.EnableAIWorldScenes = Bool(value); break;
                case "AI.MaxBackupResponders": AI.MaxBackupResponders = Int(value); break;
                case "AI.WorldActivitySeconds": AI.WorldActivitySeconds = Int(value); break;
                case "AI.AIWorldSceneSeconds": AI.AIWorldSceneSeconds = Int(value); break;

                case "Radio.EnableRadioNetwork": Radio.EnableRadioNetwork = Bool(value); break;
                case "Radio.DisplaySeconds": Radio.DisplaySeconds = Int(value); break;
                case "Radio.LogRadioMessages": Radio.LogRadioMessages = Bool(value); break;

                case "Realism.RequireOfficerReturnToVehicle": Realism.RequireOfficerReturnToVehicle = Bool(value); break;
                case "Realism.RequirePrisonerProcessing": Realism.RequirePrisonerProcessing = Bool(value); break;
                case "Realism.RequireCellLocking": Realism.RequireCellLocking = Bool(value); break;

                case "Court.ReviewSeconds": Court.ReviewSeconds = Int(value); break;
                // Percent chances are stored as given, without clamping to 0–100.
                case "Court.FailureToAppearChance": Court.FailureToAppearChance = Int(value); break;
                case "Court.GuiltyChance": Court.GuiltyChance = Int(value); break;
                case "Court.LicenseActionChance": Court.LicenseActionChance = Int(value); break;

                case "Keybinds.OpenCourtMenu": Keybinds.OpenCourtMenu = value; break;
                case "Keybinds.OpenProfileMenu": Keybinds.OpenProfileMenu = value; break;
                case "Keybinds.OpenMainMenu": Keybinds.OpenMainMenu = value; break;
                case "Keybinds.Interact": Keybinds.Interact = value; break;
                case "Keybinds.MenuBack": Keybinds.MenuBack = value; break;
                case "Keybinds.CourtUp": Keybinds.CourtUp = value; break;
                case "Keybinds.CourtDown": Keybinds.CourtDown = value; break;
                case "Keybinds.CourtDetails": Keybinds.CourtDetails = value; break;
                case "Keybinds.JailWaypoint": Keybinds.JailWaypoint = value; break;
                case "Keybinds.OpenComputer": Keybinds.OpenComputer = value; break;

                case "Career.EnableXP": Career.EnableXP = Bool(value); break;
                case "Career.EnablePerformance": Career.EnablePerformance = Bool(value); break;
                case "Career.EnablePromotions": Career.EnablePromotions = Bool(value); break;
                case "Career.PrisonTransferXP": Career.PrisonTransferXP = Int(value); break;
                case "Career.ProperProcedurePoints": Career.ProperProcedurePoints = Int(value); break;

                case "Logging.LogCareer": Logging.LogCareer = Bool(value); break;

                case "PrisonTransfer.MaxPrisonersPerBus": PrisonTransfer.MaxPrisonersPerBus = Int(value); break;
                case "PrisonTransfer.MaxPrisonersPerCell": PrisonTransfer.MaxPrisonersPerCell = Int(value); break;
            }
        }

        /// <summary>
        /// Only "true" in any letter case counts as true. "1", "yes" or a typo all give false,
        /// which turns that feature off.
        /// </summary>
        private static bool Bool(string v) { return v.Equals("true", StringComparison.OrdinalIgnoreCase); }
        /// <summary>
        /// A value that fails to parse gives 0, not the field's default. For example,
        /// "AutoSaveSeconds=30s" becomes 0, and so does a number too large for int.
        /// </summary>
        private static int Int(string v) { int i; return int.TryParse(v, out i) ? i : 0; }

        /// <summary>
        /// Written out as-is only when the INI file is missing. An existing file is never rewritten
        /// or merged, so a key absent from it keeps its initializer value. Each value here matches
        /// its field initializer.
        /// </summary>
        public static string DefaultIni()
        {
            return @"; ============================================================
; BC Justice Framework v0.0.0
; Everything is customizable except jail/mugshot coordinates.
;
; Coordinates are now hardcoded in Core\BCJFJailLocations.cs.
; Edit that file when you are ready to add your real LSPD interior positions.
;
; true = enabled
; false = disabled
; Seconds are whole numbers.
; ============================================================

[General]
; Master switch. If false, BCJF loads but does not run gameplay systems.
EnableBCJF=true
; DebugMode writes extra details into Logs\BCJF.log.
DebugMode=true
; AutoSaveSeconds saves dirty database changes every X seconds and on unload.
; Example: 30 = save every 30 seconds when something changed.
AutoSaveSeconds=30

[Systems]
; Detects LSPDFR player traffic stops and creates/loads the active civilian profile.
EnableTrafficStops=true
; Enables citation records and citation builder menus.
EnableCitations=true
; Enables warning records and warning builder menus.
EnableWarnings=true
; Enables arrest reports, charges, and court submission.
EnableArrestReports=true
; Enables pending/finalized case processing.
EnableCourtSystem=true
; Enables cell management, prisoner placement, and release workflow.
EnableJailSystem=true
; Enables mugshot workflow at the hardcoded mugshot marker.
EnableMugshots=true
; Enables XML save/load records for civilians, officers, court, and jail cells.
EnablePersistentRecords=true
; Enables subtitle dialogue/questions and random suspect responses.
EnableDialogue=true
; Enables the traffic stop profile/action menu from F8 and the main menu.
EnableTrafficStopMenu=true
; Enables ranks, XP, performance points and promotions from ranks.xml.
EnableCareerSystem=true
; Enables the patrol unit roster used by the computer's Officer Tracker, Messages and Contacts.
EnableOfficerTracker=true
; Enables custody records for prisoners booked into cells.
EnablePrisonerCustody=true
; Enables prison transfer intake at the prison drop point.
EnablePrisonTransfers=true
; Enables the evidence case carried while evidence is unprocessed.
EnableEvidenceBox=true
; Enables the in-vehicle computer. Its own options live in computer.ini.
EnableComputer=true

[AI]
; Enables background AI officer activity through BCJF native systems.
EnableAIOfficers=true
; Enables AI traffic stops that create warnings/citations/arrests automatically.
EnableAIStops=true
; Enables AI arrest events that submit records to court.
EnableAIArrests=true
; Enables AI prisoner transport radio events.
EnableAITransport=true
; Enables AI jail staff release radio events.
EnableAIPrisonerRelease=true
; Enables physical AI traffic stop scenes nearby using vanilla police peds/vehicles.
EnableAIWorldScenes=true
; Max backup responders for BCJF backup events. Example: 2 keeps it realistic.
MaxBackupResponders=2
; How often AI world activity may trigger. Example: 90 = every 90 seconds.
WorldActivitySeconds=90
; How long spawned AI roadside scenes stay before cleanup. Example: 120 = two minutes.
AIWorldSceneSeconds=120

[Radio]
; BCJF radio is separate from LSPDFR dispatch.
EnableRadioNetwork=true
; How long each radio notification waits before the next notification displays.
DisplaySeconds=6
; If true, every radio message is also written to Logs\BCJF.log.
LogRadioMessages=true

[Realism]
; If true, the traffic stop remains pending until the officer is back in a vehicle.
RequireOfficerReturnToVehicle=true
; If true, jail placement expects processing/mugshot flow before cell placement.
RequirePrisonerProcessing=true
; If true, cells use lock/unlock state during placement and release.
RequireCellLocking=true

[Court]
; Seconds before a pending arrest report is finalized by BCJF court.
ReviewSeconds=120
; Percent chance defendant fails to appear. Example: 15 = 15%.
FailureToAppearChance=15
; Percent chance of guilty verdict when they appear.
GuiltyChance=80
; Percent chance guilty verdict affects license status.
LicenseActionChance=35

[Keybinds]
; Opens the custom court case viewer.
OpenCourtMenu=F7
; Opens active traffic stop profile/action menu.
OpenProfileMenu=F8
; Opens the main RAGENativeUI BCJF menu.
OpenMainMenu=F9
; Used for jail/cell/mugshot marker interactions.
Interact=Y
; Used to close custom menus.
MenuBack=Back
; Court viewer navigation. NumPad keys are safer than arrow keys while GTA is paused.
CourtUp=NumPad8
CourtDown=NumPad2
CourtDetails=Enter
; Sets GPS to the hardcoded BCJF jail / booking area after an arrest.
JailWaypoint=J
; Opens the in-vehicle computer.
OpenComputer=P

[Career]
; Awards XP for career events.
EnableXP=true
; Awards performance points for career events.
EnablePerformance=true
; Promotes or demotes along the department's rank ladder by XP.
EnablePromotions=true
; XP for each completed prison transfer.
PrisonTransferXP=50
; Performance points for each completed prison transfer.
ProperProcedurePoints=5

[Logging]
; If true, every career update is also written to Logs\BCJF.log.
LogCareer=true

[PrisonTransfer]
; Prisoners per transport vehicle. Example: 8 fills one bus before a second is staged.
MaxPrisonersPerBus=8
; Prisoners per holding cell. Cells hold one prisoner in this version.
MaxPrisonersPerCell=1
";
        }

        /// <summary>
        /// EnableBCJF is checked on every plugin tick, so setting it to false stops all system
        /// ticks, while loading at startup still happens.
        /// </summary>
        public sealed class GeneralSettings
        {
            public bool EnableBCJF = true;
            public bool DebugMode = true;
            public int AutoSaveSeconds = 30;
        }

        /// <summary>
        /// These are stored flags only; nothing in this file acts on them.
        /// </summary>
        public sealed class SystemSettings
        {
            public bool EnableTrafficStops = true;
            public bool EnableCitations = true;
            public bool EnableWarnings = true;
            public bool EnableArrestReports = true;
            public bool EnableCourtSystem = true;
            public bool EnableJailSystem = true;
            public bool EnableMugshots = true;
            public bool EnablePersistentRecords = true;
            public bool EnableDialogue = true;
            public bool EnableTrafficStopMenu = true;
            public bool EnableCareerSystem = true;
            public bool EnableOfficerTracker = true;
            public bool EnablePrisonerCustody = true;
            public bool EnablePrisonTransfers = true;
            public bool EnableEvidenceBox = true;
            public bool EnableComputer = true;
        }

        /// <summary>
        /// The second-based intervals are plain ints. A malformed entry parses to 0 rather than
        /// falling back to 90 or 120.
        /// </summary>
        public sealed class AISettings
        {
            public bool EnableAIOfficers = true;
            public bool EnableAIStops = true;
            public bool EnableAIArrests = true;
            public bool EnableAITransport = true;
            public bool EnableAIPrisonerRelease = true;
            public bool EnableAIWorldScenes = true;
            public int MaxBackupResponders = 2;
            public int WorldActivitySeconds = 90;
            public int AIWorldSceneSeconds = 120;
        }

        public sealed class RadioSettings
        {
            public bool EnableRadioNetwork = true;
            public int DisplaySeconds = 6;
            public bool LogRadioMessages = true;
        }

        public sealed class RealismSettings
        {
            public bool RequireOfficerReturnToVehicle = true;
            public bool RequirePrisonerProcessing = true;
            public bool RequireCellLocking = true;
        }

        /// <summary>
        /// The chances are whole percentages, for example 15 for a 15% chance. ReviewSeconds is a
        /// duration in seconds.
        /// </summary>
        public sealed class CourtSettings
        {
            public int ReviewSeconds = 120;
            public int FailureToAppearChance = 15;
            public int GuiltyChance = 80;
            public int LicenseActionChance = 35;
        }

        /// <summary>
        /// Key names are kept as text exactly as written, including letter case; nothing here
        /// checks that they are valid.
        /// </summary>
        public sealed class KeybindSettings
        {
            public string OpenCourtMenu = "F7";
            public string OpenProfileMenu = "F8";
            public string OpenMainMenu = "F9";
            public string Interact = "Y";
            public string MenuBack = "Back";
            public string CourtUp = "NumPad8";
            public string CourtDown = "NumPad2";
            public string CourtDetails = "Enter";
            public string JailWaypoint = "J";
            public string OpenComputer = "P";
        }

        public sealed class CareerSettings
        {
            public bool EnableXP = true;
            public bool EnablePerformance = true;
            public bool EnablePromotions = true;
            public int PrisonTransferXP = 50;
            public int ProperProcedurePoints = 5;
        }

        public sealed class LoggingSettings
        {
            public bool LogCareer = true;
        }

        /// <summary>
        /// Like the other ints, these become 0 on a malformed value, and no lower bound is enforced
        /// here.
        /// </summary>
        public sealed class PrisonTransferSettings
        {
            public int MaxPrisonersPerBus = 8;
            public int MaxPrisonersPerCell = 1;
        }

        /// <summary>
        /// Not read from this INI: computer.ini sets it when the computer starts.
        /// </summary>
        public sealed class ComputerSettings
        {
            public bool UseCustomComputerOverlay = true;
        }
    }
}
