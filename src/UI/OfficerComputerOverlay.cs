/*
 * Draws an in-vehicle police computer as native rectangles and text on every tick, with a desktop
 * of app icons and one open app at a time, and reads the keyboard to move between them. Tick
 * drives everything. On first use, EnsureInitialized creates or reads the ini, read-state and
 * app-version files in the config folder, makes fallback PNGs and builds the app and option lists;
 * after that each tick toggles, handles input, then draws. Navigation is a three-state machine
 * (Hidden, Desktop, App) plus a selected app, a selected row and nullable strings that mark which
 * sub-screen of the current app is open. App content is read live from DatabaseService
 * collections, and notification badges count generated keys missing from a persisted set of read
 * keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Linq;
using Rage;
using Rage.Native;
using System.Windows.Forms;
using BCJusticeFramework.Core;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;
using BCJusticeFramework.Systems;

namespace BCJusticeFramework.UI
{
    /// <summary>
    /// Holds every part of the computer: the services it reads from, the lists rebuilt at start-up
    /// and the navigation state that input changes. Nothing here works until EnsureInitialized has
    /// run, and both Tick and Open call it first.
    /// </summary>
    public sealed class OfficerComputerOverlay
    {
        private readonly BCJFSettings _settings;
        private readonly DatabaseService _db;
        private readonly RadioSystem _radio;
        private readonly CareerSystem _career;
        /// <summary>
        /// May be null when the shorter constructors are used; LogAlways then writes nothing.
        /// </summary>
        private readonly BCJFLogger _log;
        /// <summary>
        /// May be null; GetRoot, GetConfigRoot and LocateComputerAssetRoot then fall back to a
        /// relative Plugins\LSPDFR\BCJusticeFramework folder.
        /// </summary>
        private readonly BCJFPaths _paths;

        /// <summary>
        /// The order of this list is the desktop grid order, and _selectedApp indexes into it, so
        /// reordering BuildApps moves icons and changes which app a stored index points at.
        /// </summary>
        private readonly List<ComputerApp> _apps = new List<ComputerApp>();
        /// <summary>
        /// The background, theme and accent lists hold PNG names without extension, filled by
        /// ScanAssets; each gets a default entry, so after the scan none is empty.
        /// </summary>
        private readonly List<string> _backgrounds = new List<string>();
        private readonly List<string> _themes = new List<string>();
        private readonly List<string> _accents = new List<string>();
        /// <summary>
        /// The fixed search suggestions. When the query is empty, _selectedRow indexes this list
        /// directly in ResolveBrowserTarget.
        /// </summary>
        private readonly List<string> _browserTerms = new List<string>();
        private readonly List<string> _computerTitles = new List<string>();
        private readonly List<string> _computerFonts = new List<string>();
        private readonly List<string> _dateFormats = new List<string>();
        private readonly List<string> _defaultContacts = new List<string>();
        /// <summary>
        /// Every notification key the player has seen, loaded from and saved to
        /// computer_read_state.ini. A badge counts the keys from GetNotificationKeys that are not
        /// in this set.
        /// </summary>
        private readonly HashSet<string> _readNotificationKeys = new HashSet<string>();
        /// <summary>
        /// These three dictionaries are keyed by app id and merged from the two version XML files;
        /// LoadAppVersionFiles copies them onto the ComputerApp objects.
        /// </summary>
        private readonly Dictionary<string, string> _installedAppVersions = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _latestAppVersions = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _appUpdateNotes = new Dictionary<string, string>();

        private ComputerConfig _config = new ComputerConfig();
        /// <summary>
        /// Hidden means Tick draws nothing; Desktop shows the icon grid; App shows the app at
        /// _selectedApp.
        /// </summary>
        private ComputerState _state = ComputerState.Hidden;
        /// <summary>
        /// Index into _apps. GetSelectedApp clamps it again before every use.
        /// </summary>
        private int _selectedApp = 0;
        /// <summary>
        /// The highlighted row of the current screen. Its meaning depends on the app and the open
        /// sub-screen, and most transitions reset it to 0.
        /// </summary>
        private int _selectedRow = 0;
        /// <summary>
        /// A tick countdown. Tick lowers it by one each call, and key handling waits for it to
        /// reach 0, so a held key acts once per pause instead of every frame.
        /// </summary>
        private int _debounce = 0;
        /// <summary>
        /// Guards EnsureInitialized so file and asset work happens once per instance.
        /// </summary>
        private bool _initialized = false;
        /// <summary>
        /// Only lowercase letters and spaces are ever appended, by HandleBrowserTyping.
        /// </summary>
        private string _browserQuery = "";

        private string _assetRoot;
        private string _configFile;
        private string _assetXmlFile;
        private string _readStateFile;
        private string _installedAppsFile;
        private string _availableUpdatesFile;
        private string _computerSaveInfoFile;
        /// <summary>
        /// A non-null value in any of these six fields means that sub-screen is open.
        /// CloseOpenSubscreen clears them one level at a time, and ClearAppSubscreens clears them
        /// all.
        /// </summary>
        private string _activeConversation = null;
        private string _activeEmailSubject = null;
        private string _activeContactCall = null;
        private string _activeContactCallStatus = null;
        private string _activeReportType = null;
        private string _activeDocumentTitle = null;

        /// <summary>
        /// Both shorter constructors chain to the full one with null for the missing logger and
        /// paths.
        /// </summary>
        public OfficerComputerOverlay(BCJFSettings settings, DatabaseService db, RadioSystem radio, CareerSystem career)
            : this(settings, db, radio, career, null, null)
        {
        }

        public OfficerComputerOverlay(BCJFSettings settings, DatabaseService db, RadioSystem radio, CareerSystem career, BCJFLogger log)
            : this(settings, db, radio, career, log, null)
        {
        }

        /// <summary>
        /// Only stores its dependencies. No files are touched until the first Tick or Open.
        /// </summary>
        public OfficerComputerOverlay(BCJFSettings settings, DatabaseService db, RadioSystem radio, CareerSystem career, BCJFLogger log, BCJFPaths paths)
        {
            _settings = settings;
            _db = db;
            _radio = radio;
            _career = career;
            _log = log;
            _paths = paths;
        }

        /// <summary>
        /// Call once per game frame. The native draw calls last a single frame, so the computer
        /// stays visible only while Tick keeps running.
        /// </summary>
        public void Tick()
        {
            // When the system or the custom overlay is switched off, nothing is read or drawn and
            // the debounce does not count down.
            if (_settings == null || !_settings.Systems.EnableComputer) return;
            if (!_settings.Computer.UseCustomComputerOverlay) return;

            // The decrement comes before the open-key check, so a 20-tick pause set by
            // OpenComputer or CloseComputer blocks a second toggle for 20 ticks.
            EnsureInitialized();
            if (_debounce > 0) _debounce--;

            // This toggle runs before the hidden-state check, so the open key works while the
            // computer is closed. It returns straight away so the same key press is not also
            // handled as app input. In the Browser a letter or Space key is typed into the search
            // instead.
            Keys openKey = ParseKey(_settings.Keybinds.OpenComputer, Keys.P);
            ComputerApp openApp = _state == ComputerState.App ? GetSelectedApp() : null;
            // With the default P key and the Browser open, typedInBrowser is true, so P is typed
            // as the letter p instead of closing the computer. A non-letter key such as F1 would
            // still toggle.
            bool typedInBrowser = openApp != null && openApp.Id == "Browser" && ((openKey >= Keys.A && openKey <= Keys.Z) || openKey == Keys.Space);
            if (!typedInBrowser && Pressed(openKey))
            {
                ToggleComputer();
                return;
            }

            // Below this point the computer is open.
            if (_state == ComputerState.Hidden) return;

            // Checked every tick, not only when opening, so leaving the vehicle closes an open
            // computer at once and unpauses the game.
            if (_config.VehicleOnly && !IsPlayerInVehicle())
            {
                CloseComputer();
                _radio.Push("BCJF computer closed. Use the computer from inside your vehicle.");
                return;
            }

            // Input is handled before drawing so the frame drawn already shows the new selection.
            HandleInput();
            DrawComputer();
        }

        /// <summary>
        /// Public entry point that opens without toggling. It does nothing when the computer is
        /// already open, and unlike Tick it does not check the enable settings.
        /// </summary>
        public void Open()
        {
            EnsureInitialized();
            if (_state == ComputerState.Hidden) OpenComputer();
        }

        /// <summary>
        /// The order of these steps matters. Config loads before ScanAssets and
        /// BuildComputerOptionLists because those wrap the loaded indexes into range. Fallback PNGs
        /// are made before the scan so they land in the lists. Apps exist before the version files
        /// are read. The asset XML is written last because it lists titles and fonts.
        /// </summary>
        private void EnsureInitialized()
        {
            if (_initialized) return;
            // The flag is set before any step runs, so initialisation is tried once even if a
            // later step throws.
            _initialized = true;

            // The asset root is resolved first because the directory creation and asset steps
            // below all use it.
            _assetRoot = LocateComputerAssetRoot();
            _configFile = Path.Combine(GetConfigRoot(), "computer.ini");
            _assetXmlFile = Path.Combine(GetConfigRoot(), "computer_assets.xml");
            _readStateFile = Path.Combine(GetConfigRoot(), "computer_read_state.ini");
            _installedAppsFile = Path.Combine(GetConfigRoot(), "computer_apps.xml");
            _availableUpdatesFile = Path.Combine(GetConfigRoot(), "computer_available_updates.xml");
            _computerSaveInfoFile = Path.Combine(GetConfigRoot(), "computer_save_profile_readme.txt");

            // Both folders are created before any file is read or written, so the first-run writes
            // below have a place to go.
            Directory.CreateDirectory(GetConfigRoot());
            Directory.CreateDirectory(_assetRoot);
            EnsureComputerConfig();
            LoadComputerConfig();
            // Writes any missing fallback PNGs, then ScanAssets picks them up in the same pass.
            EnsureDefaultComputerAssets();
            ScanAssets();
            BuildApps();
            EnsureAppVersionFiles();
            LoadAppVersionFiles();
            // Writes the merged installed versions straight back, so computer_apps.xml always
            // lists every current app id.
            GenerateAppVersionXml();
            EnsureComputerSaveInfoFile();
            BuildBrowserTerms();
            BuildComputerOptionLists();
            BuildDefaultContacts();
            LoadReadState();
            GenerateAssetXml();

            LogAlways("[COMPUTER] BCJF Computer OS initialized. AssetRoot=" + _assetRoot);
        }

        /// <summary>
        /// The game-relative plugin folder is used when no BCJFPaths was given.
        /// </summary>
        private string GetRoot()
        {
            return _paths != null ? _paths.Root : @"Plugins\LSPDFR\BCJusticeFramework";
        }

        private string GetConfigRoot()
        {
            return _paths != null ? _paths.Config : Path.Combine(GetRoot(), "Config");
        }

        /// <summary>
        /// Tries the configured ComputerAssets folder first, then the same layout under the
        /// application base directory. If neither exists it returns the configured path, which
        /// EnsureInitialized then creates.
        /// </summary>
        private string LocateComputerAssetRoot()
        {
            string gameAssets = _paths != null ? _paths.ComputerAssets : Path.Combine(GetRoot(), "ComputerAssets");
            if (Directory.Exists(gameAssets)) return gameAssets;

            string[] repoCandidates = new string[]
            {
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", "LSPDFR", "BCJusticeFramework", "ComputerAssets")
            };

            for (int i = 0; i < repoCandidates.Length; i++)
                if (Directory.Exists(repoCandidates[i])) return repoCandidates[i];

            return gameAssets;
        }

        /// <summary>
        /// Writes a commented default computer.ini only when the file is missing; an existing file
        /// is never overwritten here.
        /// </summary>
        private void EnsureComputerConfig()
        {
            if (File.Exists(_configFile)) return;

            File.WriteAllText(_configFile,
                "; ============================================================\n" +
                "; BCJF COMPUTER OS SETTINGS\n" +
                "; Delete this file if it breaks. BCJF will regenerate it.\n" +
                "; true = enabled, false = disabled.\n" +
                "; LEFT/RIGHT inside the Settings app can change many of these live.\n" +
                "; ============================================================\n\n" +
                "[Computer]\n" +
                "; Master custom in-vehicle computer overlay.\n" +
                "UseCustomComputerOverlay=true\n\n" +
                "; true = computer only opens while player is inside a vehicle.\n" +
                "VehicleOnly=true\n\n" +
                "; true = game pauses when the computer is open.\n" +
                "; false = traffic/world keeps moving while using the computer.\n" +
                "PauseGameWhenOpen=true\n\n" +
                "; true = darkens the game behind the computer.\n" +
                "; false = transparent game background behind the computer.\n" +
                "DimGameBackground=true\n\n" +
                "; false by default for release. true writes detailed computer logs.\n" +
                "EnableDebugLogging=false\n\n" +
                "; true = uses the PC real-world clock/date.\n" +
                "SyncRealWorldClock=true\n\n" +
                "; true = 16:39 style. false = 4:39 PM style.\n" +
                "Use24HourClock=false\n\n" +
                "; true = Friday, June 27, 2026 style.\n" +
                "; false = 06/27/2026 style.\n" +
                "ShowFullDate=true\n\n" +
                "; Index from computer_assets.xml backgrounds.\n" +
                "BackgroundIndex=0\n\n" +
                "; Index from computer_assets.xml themes.\n" +
                "ThemeIndex=0\n\n" +
                "; Index from computer_assets.xml accents.\n" +
                "AccentIndex=0\n\n" +
                "; Computer title shown in the top-left. Index from built-in BCJF titles.\n" +
                "TitleIndex=0\n\n" +
                "; Text font style used by the custom computer renderer.\n" +
                "FontIndex=0\n\n" +
                "; Date format style. 0 = Friday, June 27, 2026. 1 = June 27, 2026. 2 = 06/27/2026.\n" +
                "DateFormatIndex=0\n");
        }

        /// <summary>
        /// Reads computer.ini line by line into a fresh ComputerConfig. Unknown keys and values
        /// that fail to parse keep their defaults; for example "VehicleOnly=yes" fails
        /// bool.TryParse and VehicleOnly stays true.
        /// </summary>
        private void LoadComputerConfig()
        {
            // Starting from a new object means a key missing from the file falls back to the class
            // default rather than keeping an earlier loaded value.
            _config = new ComputerConfig();

            try
            {
                string section = "";
                foreach (string raw in File.ReadAllLines(_configFile))
                {
                    string line = raw.Trim();
                    // Blank lines and lines starting with ; or # are skipped as comments.
                    if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#")) continue;

                    // A [Section] line only changes the prefix for the following keys. Keys that
                    // appear before any section get a bare "." prefix and match nothing.
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        section = line.Trim('[', ']');
                        continue;
                    }

                    // Splits on the first '=' only, so a value that itself contains '=' stays
                    // whole.
                    string[] parts = line.Split(new char[] { '=' }, 2);
                    if (parts.Length != 2) continue;

                    // Keys are matched as "Section.Key" with exact case, so only the [Computer]
                    // section is read and "vehicleonly" would be ignored.
                    string key = section + "." + parts[0].Trim();
                    string value = parts[1].Trim();
                    bool b; int i;

                    // This key writes into the shared BCJFSettings object rather than _config, so
                    // the file can switch off the overlay that Tick checks.
                    if (key == "Computer.UseCustomComputerOverlay" && bool.TryParse(value, out b)) _settings.Computer.UseCustomComputerOverlay = b;
                    else if (key == "Computer.VehicleOnly" && bool.TryParse(value, out b)) _config.VehicleOnly = b;
                    else if (key == "Computer.PauseGameWhenOpen" && bool.TryParse(value, out b)) _config.PauseGameWhenOpen = b;
                    else if (key == "Computer.DimGameBackground" && bool.TryParse(value, out b)) _config.DimGameBackground = b;
                    else if (key == "Computer.EnableDebugLogging" && bool.TryParse(value, out b)) _config.EnableDebugLogging = b;
                    else if (key == "Computer.SyncRealWorldClock" && bool.TryParse(value, out b)) _config.SyncRealWorldClock = b;
                    else if (key == "Computer.Use24HourClock" && bool.TryParse(value, out b)) _config.Use24HourClock = b;
                    else if (key == "Computer.ShowFullDate" && bool.TryParse(value, out b)) _config.ShowFullDate = b;
                    else if (key == "Computer.BackgroundIndex" && int.TryParse(value, out i)) _config.BackgroundIndex = i;
                    else if (key == "Computer.ThemeIndex" && int.TryParse(value, out i)) _config.ThemeIndex = i;
                    else if (key == "Computer.AccentIndex" && int.TryParse(value, out i)) _config.AccentIndex = i;
                    else if (key == "Computer.TitleIndex" && int.TryParse(value, out i)) _config.TitleIndex = i;
                    else if (key == "Computer.FontIndex" && int.TryParse(value, out i)) _config.FontIndex = i;
                    else if (key == "Computer.DateFormatIndex" && int.TryParse(value, out i)) _config.DateFormatIndex = i;
                }
            }
            catch (Exception ex)
            {
                // A read failure is only logged; the defaults set above stay in effect.
                LogAlways("[COMPUTER] Failed to load computer.ini: " + ex.Message);
            }
        }

        /// <summary>
        /// Rewrites the whole computer.ini from current values. The explanatory comments written by
        /// EnsureComputerConfig are not kept.
        /// </summary>
        private void SaveComputerConfig()
        {
            try
            {
                // Booleans concatenate as "True" or "False"; bool.TryParse in LoadComputerConfig
                // accepts either case, so the round trip holds.
                File.WriteAllText(_configFile,
                    "; ============================================================\n" +
                    "; BCJF COMPUTER OS SETTINGS\n" +
                    "; This file was updated by the in-game Settings app.\n" +
                    "; ============================================================\n\n" +
                    "[Computer]\n" +
                    "UseCustomComputerOverlay=" + _settings.Computer.UseCustomComputerOverlay + "\n" +
                    "VehicleOnly=" + _config.VehicleOnly + "\n" +
                    "PauseGameWhenOpen=" + _config.PauseGameWhenOpen + "\n" +
                    "DimGameBackground=" + _config.DimGameBackground + "\n" +
                    "EnableDebugLogging=" + _config.EnableDebugLogging + "\n" +
                    "SyncRealWorldClock=" + _config.SyncRealWorldClock + "\n" +
                    "Use24HourClock=" + _config.Use24HourClock + "\n" +
                    "ShowFullDate=" + _config.ShowFullDate + "\n" +
                    "BackgroundIndex=" + _config.BackgroundIndex + "\n" +
                    "ThemeIndex=" + _config.ThemeIndex + "\n" +
                    "AccentIndex=" + _config.AccentIndex + "\n" +
                    "TitleIndex=" + _config.TitleIndex + "\n" +
                    "FontIndex=" + _config.FontIndex + "\n" +
                    "DateFormatIndex=" + _config.DateFormatIndex + "\n");
                LogDebug("computer.ini saved.");
            }
            catch (Exception ex)
            {
                LogAlways("[COMPUTER] Failed to save computer.ini: " + ex.Message);
            }
        }

        /// <summary>
        /// Sorts top-level PNG names in the asset root into backgrounds, themes and accents by
        /// file-name prefix, then wraps the configured indexes into each list's range.
        /// </summary>
        private void ScanAssets()
        {
            _backgrounds.Clear();
            _themes.Clear();
            _accents.Clear();

            try
            {
                // Only the top folder is scanned; PNGs in subfolders are not listed.
                string[] files = Directory.GetFiles(_assetRoot, "*.png", SearchOption.TopDirectoryOnly);
                foreach (string file in files)
                {
                    string name = Path.GetFileNameWithoutExtension(file);
                    string lower = name.ToLowerInvariant();
                    // The prefix test is case-insensitive, but the stored name keeps its original
                    // case. The else-if chain puts each file in at most one list, and other PNGs
                    // such as icon_ or badge_ files are left out.
                    if (lower.StartsWith("background_") || lower.StartsWith("wallpaper_")) _backgrounds.Add(name);
                    else if (lower.StartsWith("theme_")) _themes.Add(name);
                    else if (lower.StartsWith("accent_") || lower.StartsWith("color_")) _accents.Add(name);
                }
            }
            catch { }

            // These defaults keep every list non-empty, so GetAssetLabel and Mod never index an
            // empty list here.
            if (_backgrounds.Count == 0) _backgrounds.Add("background_default");
            if (_themes.Count == 0) _themes.Add("theme_blue");
            if (_accents.Count == 0) _accents.Add("accent_blue");

            // Wraps out-of-range saved indexes instead of rejecting them. For example,
            // BackgroundIndex 7 with 5 backgrounds becomes 2, and -1 becomes 4.
            _config.BackgroundIndex = Mod(_config.BackgroundIndex, _backgrounds.Count);
            _config.ThemeIndex = Mod(_config.ThemeIndex, _themes.Count);
            _config.AccentIndex = Mod(_config.AccentIndex, _accents.Count);
        }

        /// <summary>
        /// Rewrites computer_assets.xml on every initialisation as a listing of what the computer
        /// found and offers. Nothing in this class reads it back.
        /// </summary>
        private void GenerateAssetXml()
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(_assetXmlFile, false))
                {
                    sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                    sw.WriteLine("<BCJFComputerAssets>");
                    // Always the relative folder name, whatever path LocateComputerAssetRoot
                    // resolved.
                    sw.WriteLine("  <AssetRoot>ComputerAssets</AssetRoot>");
                    sw.WriteLine("  <Backgrounds>");
                    foreach (string name in _backgrounds) sw.WriteLine("    <Background file=\"" + name + ".png\" />");
                    sw.WriteLine("  </Backgrounds>");
                    sw.WriteLine("  <Themes>");
                    foreach (string name in _themes) sw.WriteLine("    <Theme file=\"" + name + ".png\" />");
                    sw.WriteLine("  </Themes>");
                    sw.WriteLine("  <Accents>");
                    foreach (string name in _accents) sw.WriteLine("    <Accent file=\"" + name + ".png\" />");
                    sw.WriteLine("  </Accents>");
                    sw.WriteLine("  <Titles>");
                    foreach (string name in _computerTitles) sw.WriteLine("    <Title name=\"" + name + "\" />");
                    sw.WriteLine("  </Titles>");
                    sw.WriteLine("  <Fonts>");
                    foreach (string name in _computerFonts) sw.WriteLine("    <Font name=\"" + name + "\" />");
                    sw.WriteLine("  </Fonts>");
                    sw.WriteLine("  <Badges>");
                    // The badge entries are written as a fixed set of 1 to 10 plus 10+, whether or
                    // not those files exist.
                    for (int i = 1; i <= 10; i++) sw.WriteLine("    <Badge file=\"badge_" + i + ".png\" count=\"" + i + "\" />");
                    sw.WriteLine("    <Badge file=\"badge_10plus.png\" count=\"10+\" />");
                    sw.WriteLine("  </Badges>");
                    sw.WriteLine("  <AllPngFiles>");
                    // Lists every top-level PNG sorted by full path, including icons and badges
                    // that ScanAssets does not classify.
                    foreach (string file in Directory.GetFiles(_assetRoot, "*.png", SearchOption.TopDirectoryOnly).OrderBy(x => x))
                        sw.WriteLine("    <Png file=\"" + Path.GetFileName(file) + "\" />");
                    sw.WriteLine("  </AllPngFiles>");
                    sw.WriteLine("</BCJFComputerAssets>");
                }
            }
            catch (Exception ex)
            {
                LogAlways("[COMPUTER] Failed to generate computer_assets.xml: " + ex.Message);
            }
        }

        /// <summary>
        /// Fifteen apps in five columns give three desktop rows. The ids here are the strings
        /// compared throughout the class, so renaming one means changing every matching check.
        /// </summary>
        private void BuildApps()
        {
            _apps.Clear();
            AddApp("Career", "Career");
            AddApp("Court", "Court");
            AddApp("Email", "Email");
            AddApp("Messages", "Messages");
            AddApp("Contacts", "Contacts");
            AddApp("Dispatch", "Dispatch");
            AddApp("OfficerTracker", "Officer Tracker");
            AddApp("Evidence", "Evidence");
            AddApp("Jail", "Jail");
            AddApp("Reports", "Reports");
            AddApp("Records", "Records");
            AddApp("Warrants", "Warrants");
            AddApp("Browser", "Browser");
            AddApp("Settings", "Settings");
            AddApp("UpdateCenter", "Update Center");
        }

        /// <summary>
        /// Each term must contain a substring that ResolveBrowserTarget recognises, or choosing it
        /// from the empty-query list finds no app.
        /// </summary>
        private void BuildBrowserTerms()
        {
            _browserTerms.Clear();
            _browserTerms.AddRange(new string[]
            {
                "career", "court", "email", "messages", "contact", "contacts", "dispatch",
                "officer tracking", "officer tracker", "evidence", "jail", "reports",
                "records", "warrants", "settings", "update center"
            });
        }

        /// <summary>
        /// Every app starts at 1.0.0. LoadAppVersionFiles later replaces these values with the ones
        /// from the XML files.
        /// </summary>
        private void AddApp(string id, string name)
        {
            _apps.Add(new ComputerApp { Id = id, Name = name, InstalledVersion = "1.0.0", LatestVersion = "1.0.0", UpdateNotes = "Current." });
        }

        private void ToggleComputer()
        {
            if (_state == ComputerState.Hidden) OpenComputer();
            else CloseComputer();
        }

        /// <summary>
        /// Keeps the last selected app between openings but always starts on the desktop at row 0.
        /// </summary>
        private void OpenComputer()
        {
            if (_config.VehicleOnly && !IsPlayerInVehicle())
            {
                _radio.Push("BCJF computer is available only inside your vehicle.");
                // The 20-tick pause is also set on refusal, so holding the open key outside a
                // vehicle pushes the message once per pause instead of every frame.
                _debounce = 20;
                return;
            }

            _state = ComputerState.Desktop;
            // Clamps in case the app list changed; with an empty list the index stays 0.
            _selectedApp = Clamp(_selectedApp, 0, Math.Max(0, _apps.Count - 1));
            _selectedRow = 0;
            _debounce = 20;
            // The game pauses only when configured, but CloseComputer unpauses unconditionally.
            if (_config.PauseGameWhenOpen) Game.IsPaused = true;
            LogDebug("Computer opened.");
        }

        /// <summary>
        /// Used both for the toggle key and for Back on the desktop. It does not clear sub-screens
        /// or the browser query, but opening again resets to the desktop and entering an app clears
        /// the sub-screens.
        /// </summary>
        private void CloseComputer()
        {
            _state = ComputerState.Hidden;
            _debounce = 20;
            Game.IsPaused = false;
            LogDebug("Computer closed.");
        }

        /// <summary>
        /// Any exception from the player ped is treated as not being in a vehicle, so with
        /// VehicleOnly set the computer refuses to open or closes.
        /// </summary>
        private bool IsPlayerInVehicle()
        {
            try
            {
                Ped p = Game.LocalPlayer.Character;
                return p != null && p.Exists() && p.IsInAnyVehicle(false);
            }
            catch { return false; }
        }

        /// <summary>
        /// Routes one tick of input. Browser backspace comes first, then Back navigation, then
        /// desktop or app keys. Each branch sets a pause and returns, so at most one action happens
        /// per tick.
        /// </summary>
        private void HandleInput()
        {
            // While the pause runs, every key, Back included, is ignored. This is the only
            // debounce check for Back, because BackPressed has none of its own.
            if (_debounce > 0) return;

            ComputerApp app = _state == ComputerState.App ? GetSelectedApp() : null;

            // Checked before BackPressed so Backspace deletes a typed letter instead of leaving
            // the Browser. Once the query is empty, the same key falls through and returns to the
            // desktop.
            if (app != null && app.Id == "Browser" && Game.IsKeyDown(Keys.Back) && _browserQuery.Length > 0)
            {
                _browserQuery = _browserQuery.Substring(0, _browserQuery.Length - 1);
                _debounce = 8;
                return;
            }

            // Back is one level at a time: an open sub-screen closes first, then the app returns
            // to the desktop, and on the desktop the computer closes.
            if (BackPressed())
            {
                if (_state == ComputerState.App)
                {
                    if (CloseOpenSubscreen())
                    {
                        _debounce = 14;
                    }
                    else
                    {
                        _state = ComputerState.Desktop;
                        _selectedRow = 0;
                        _debounce = 14;
                    }
                }
                else CloseComputer();
                return;
            }

            if (_state == ComputerState.Desktop) HandleDesktopInput();
            else HandleAppInput();
        }

        /// <summary>
        /// Moves the selection in the five-column icon grid. With 15 apps, Right from 14 wraps to
        /// 0, Left from 0 wraps to 14, Down from 12 stops at 14 because of Math.Min, and Up from 3
        /// stops at 0.
        /// </summary>
        private void HandleDesktopInput()
        {
            if (_apps.Count == 0) return;
            int columns = 5;

            if (Game.IsKeyDown(Keys.Right)) _selectedApp = (_selectedApp + 1) % _apps.Count;
            else if (Game.IsKeyDown(Keys.Left)) _selectedApp = (_selectedApp - 1 + _apps.Count) % _apps.Count;
            else if (Game.IsKeyDown(Keys.Down)) _selectedApp = Math.Min(_apps.Count - 1, _selectedApp + columns);
            else if (Game.IsKeyDown(Keys.Up)) _selectedApp = Math.Max(0, _selectedApp - columns);
            else if (EnterPressed())
            {
                ClearAppSubscreens();
                _state = ComputerState.App;
                _selectedRow = 0;
                _debounce = 16;
                LogDebug("App opened: " + _apps[_selectedApp].Id);
                return;
            }
            else return;

            // Only reached after an arrow move; the final else returns without a pause when no key
            // was down.
            _debounce = 10;
        }


        /// <summary>
        /// Resets all six sub-screen markers. Both opening an app from the desktop and opening one
        /// from the Browser go through here.
        /// </summary>
        private void ClearAppSubscreens()
        {
            _activeConversation = null;
            _activeEmailSubject = null;
            _activeContactCall = null;
            _activeContactCallStatus = null;
            _activeReportType = null;
            _activeDocumentTitle = null;
        }

        /// <summary>
        /// Closes only the innermost open sub-screen and reports whether it did. The document
        /// viewer is tested before the email subject because both are set while an attachment is
        /// open, so Back returns to that email instead of the inbox.
        /// </summary>
        private bool CloseOpenSubscreen()
        {
            if (_activeDocumentTitle != null)
            {
                // The row is not reset here, unlike the other sub-screens.
                _activeDocumentTitle = null;
                return true;
            }

            if (_activeConversation != null)
            {
                _activeConversation = null;
                _selectedRow = 0;
                return true;
            }

            if (_activeEmailSubject != null)
            {
                _activeEmailSubject = null;
                _selectedRow = 0;
                return true;
            }

            if (_activeContactCall != null)
            {
                _activeContactCall = null;
                _activeContactCallStatus = null;
                _selectedRow = 0;
                return true;
            }

            if (_activeReportType != null)
            {
                _activeReportType = null;
                _selectedRow = 0;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The Browser types first and then falls through, so arrows and Enter still work in the
        /// same tick as typing.
        /// </summary>
        private void HandleAppInput()
        {
            ComputerApp app = GetSelectedApp();
            if (app == null) return;

            if (app.Id == "Browser")
            {
                HandleBrowserTyping();
            }

            // Rows are capped at 12 for every app, whatever the app actually shows, except the
            // contact list, which scrolls to its last contact. Handlers that index a list clamp
            // the row again themselves.
            if (Game.IsKeyDown(Keys.Down)) _selectedRow = Math.Min(_selectedRow + 1, app.Id == "Contacts" && _activeContactCall == null ? Math.Max(0, GetContactPeople().Count - 1) : 12);
            else if (Game.IsKeyDown(Keys.Up)) _selectedRow = Math.Max(_selectedRow - 1, 0);
            else if (Game.IsKeyDown(Keys.Left)) { CycleSetting(-1); _debounce = 12; return; }
            else if (Game.IsKeyDown(Keys.Right)) { CycleSetting(1); _debounce = 12; return; }
            else if (EnterPressed()) { ActivateCurrentAppRow(); _debounce = 16; return; }
            else return;

            _debounce = 10;
        }

        /// <summary>
        /// Appends at most one character per call. The first letter key found down from A to Z
        /// wins, and Space is checked only when no letter is down.
        /// </summary>
        private void HandleBrowserTyping()
        {
            for (Keys k = Keys.A; k <= Keys.Z; k++)
            {
                if (Game.IsKeyDown(k))
                {
                    // Keys enum names for A to Z are the single capital letters, so lowering them
                    // gives the typed character.
                    _browserQuery += k.ToString().ToLowerInvariant();
                    _debounce = 8;
                    return;
                }
            }

            if (Game.IsKeyDown(Keys.Space))
            {
                _browserQuery += " ";
                _debounce = 8;
            }
        }

        /// <summary>
        /// Changes the Settings row under the cursor. Rows 0 to 2 and 9 to 11 step through a list
        /// by ±1 with wrap-around; for example, ThemeIndex 0 with 3 themes and direction -1 becomes
        /// 2. Rows 3 to 8 toggle a flag and ignore the direction.
        /// </summary>
        private void CycleSetting(int direction)
        {
            ComputerApp app = GetSelectedApp();
            if (app == null || app.Id != "Settings") return;

            if (_selectedRow == 0 && _backgrounds.Count > 0) _config.BackgroundIndex = Mod(_config.BackgroundIndex + direction, _backgrounds.Count);
            else if (_selectedRow == 1 && _themes.Count > 0) _config.ThemeIndex = Mod(_config.ThemeIndex + direction, _themes.Count);
            else if (_selectedRow == 2 && _accents.Count > 0) _config.AccentIndex = Mod(_config.AccentIndex + direction, _accents.Count);
            else if (_selectedRow == 3) _config.PauseGameWhenOpen = !_config.PauseGameWhenOpen;
            else if (_selectedRow == 4) _config.DimGameBackground = !_config.DimGameBackground;
            else if (_selectedRow == 5) _config.SyncRealWorldClock = !_config.SyncRealWorldClock;
            else if (_selectedRow == 6) _config.Use24HourClock = !_config.Use24HourClock;
            else if (_selectedRow == 7) _config.ShowFullDate = !_config.ShowFullDate;
            else if (_selectedRow == 8) _config.EnableDebugLogging = !_config.EnableDebugLogging;
            else if (_selectedRow == 9 && _computerTitles.Count > 0) _config.TitleIndex = Mod(_config.TitleIndex + direction, _computerTitles.Count);
            else if (_selectedRow == 10 && _computerFonts.Count > 0) _config.FontIndex = Mod(_config.FontIndex + direction, _computerFonts.Count);
            else if (_selectedRow == 11 && _dateFormats.Count > 0) _config.DateFormatIndex = Mod(_config.DateFormatIndex + direction, _dateFormats.Count);

            // Saves on every call, even when the row (such as 12) matched no setting.
            SaveComputerConfig();
        }

        /// <summary>
        /// Performs the Enter action for the current app and sub-screen. Each app branch reads
        /// _selectedRow against the rows its Draw method shows, so changing an on-screen list means
        /// changing the matching branch here.
        /// </summary>
        private void ActivateCurrentAppRow()
        {
            ComputerApp app = GetSelectedApp();
            if (app == null) return;

            if (app.Id == "Browser")
            {
                string target = ResolveBrowserTarget();
                if (target != null) OpenAppById(target);
                else _radio.Push("BCJF Browser: no internal result for '" + _browserQuery + "'.");
            }
            else if (app.Id == "UpdateCenter")
            {
                // The update list is rebuilt here, so the clamped row picks the same entry
                // DrawUpdateCenterApp highlighted.
                List<ComputerApp> updates = GetAvailableAppUpdates();
                if (updates.Count == 0)
                {
                    _radio.Push("BCJF Update Center: all apps are current.");
                    LogDebug("Update Center checked. No updates.");
                }
                else
                {
                    // Clamps because the row can go up to 12 while the list may be shorter; Enter
                    // below the last entry installs the last one.
                    ComputerApp target = updates[Clamp(_selectedRow, 0, updates.Count - 1)];
                    InstallAppUpdate(target.Id);
                    _radio.Push("BCJF Update Center installed " + target.Name + " " + target.LatestVersion + ".");
                    LogDebug("App updated: " + target.Id + " -> " + target.LatestVersion);
                }
            }
            else if (app.Id == "Settings")
            {
                SaveComputerConfig();
                _radio.Push("BCJF Computer settings saved.");
            }
            else if (app.Id == "Messages")
            {
                if (_activeConversation == null)
                {
                    List<string> people = GetMessagePeople();
                    if (people.Count == 0) _radio.Push("BCJF Messages: no conversations available.");
                    else
                    {
                        // Picking a conversation marks every Messages notification read, not only
                        // the chosen one.
                        _activeConversation = people[Clamp(_selectedRow, 0, people.Count - 1)];
                        MarkAppNotificationsRead("Messages");
                        _selectedRow = 0;
                        _radio.Push("BCJF Messages opened conversation with " + _activeConversation + ".");
                    }
                }
                else
                {
                    // Rows past the fourth all map to the last quick reply in GetQuickReply.
                    string reply = GetQuickReply(_selectedRow);
                    _radio.Push("Message sent to " + _activeConversation + ": " + reply);
                    LogDebug("Message reply sent to " + _activeConversation + ": " + reply);
                }
            }
            else if (app.Id == "Email")
            {
                if (_activeDocumentTitle != null)
                {
                    // Rows match DrawDocumentViewer: Sign, Forward, then Return To Email.
                    if (_selectedRow == 0) _radio.Push("BCJF Document signed: " + _activeDocumentTitle + ".");
                    else if (_selectedRow == 1) _radio.Push("BCJF Document forwarded: " + _activeDocumentTitle + ".");
                    else if (_selectedRow == 2)
                    {
                        _activeDocumentTitle = null;
                        _selectedRow = 0;
                    }
                }
                else if (_activeEmailSubject == null)
                {
                    List<string> subjects = GetEmailSubjects();
                    if (subjects.Count == 0) _radio.Push("BCJF Email: inbox is empty.");
                    else
                    {
                        _activeEmailSubject = subjects[Clamp(_selectedRow, 0, subjects.Count - 1)];
                        MarkAppNotificationsRead("Email");
                        // HashSet.Add returns false for a key already present, so the file is
                        // rewritten only when something new was read.
                        if (_readNotificationKeys.Add("email:subject:" + _activeEmailSubject)) SaveReadState();
                        _selectedRow = 0;
                        _radio.Push("BCJF Email opened: " + _activeEmailSubject + ".");
                    }
                }
                else
                {
                    // These rows match DrawEmailApp's open-email actions: attachment, reply,
                    // forward. Opening the attachment keeps _activeEmailSubject, so Back returns
                    // to this email.
                    if (_selectedRow == 0)
                    {
                        _activeDocumentTitle = "Attachment - " + _activeEmailSubject;
                        _selectedRow = 0;
                    }
                    else if (_selectedRow == 1)
                    {
                        _radio.Push("Reply sent for email: " + _activeEmailSubject + ".");
                    }
                    else if (_selectedRow == 2)
                    {
                        _radio.Push("Email forwarded to Records Division.");
                    }
                }
            }
            else if (app.Id == "Contacts")
            {
                if (_activeContactCall == null)
                {
                    StartContactCallFromSelectedRow();
                }
                else
                {
                    // GetCallDialogueOption turns any row of 4 or more into "End call.", so every
                    // row below the fourth ends the call.
                    string option = GetCallDialogueOption(_selectedRow);

                    if (option == "End call.")
                    {
                        _radio.Push("Call ended with " + _activeContactCall + ".");
                        _activeContactCall = null;
                        _activeContactCallStatus = null;
                        _selectedRow = 0;
                    }
                    else if (_activeContactCallStatus == "Connected")
                    {
                        _radio.Push(_activeContactCall + " responded to: " + option);
                        LogDebug("Call dialogue with " + _activeContactCall + ": " + option);
                    }
                    else
                    {
                        _radio.Push(_activeContactCall + " is not connected. Try again later or wait for a callback.");
                    }
                }
            }
            else if (app.Id == "Reports" && _activeReportType != null)
            {
                // Rows match the draft's actions in DrawReportsApp.
                if (_selectedRow == 0) _radio.Push("BCJF Report submitted: " + _activeReportType + ".");
                else if (_selectedRow == 1) _radio.Push("BCJF Report emailed to supervisor: " + _activeReportType + ".");
                else if (_selectedRow == 2) _radio.Push("BCJF Report draft saved: " + _activeReportType + ".");
            }
            else if (app.Id == "Reports")
            {
                // No clamp guard on the list is needed here because GetReportTypes always returns
                // nine entries.
                List<string> reports = GetReportTypes();
                _activeReportType = reports[Clamp(_selectedRow, 0, reports.Count - 1)];
                _selectedRow = 0;
                _radio.Push("BCJF Report generated: " + _activeReportType + ".");
            }
            else
            {
                MarkAppNotificationsRead(app.Id);
                _radio.Push("BCJF Computer: " + app.Name + " marked as read / refreshed.");
            }
        }

        /// <summary>
        /// Maps free text to an app id by substring, checking in a fixed order where the first
        /// match wins. "court records" returns Court because court is checked before record, and
        /// "officer tracking" returns OfficerTracker.
        /// </summary>
        private string ResolveBrowserTarget()
        {
            string q = (_browserQuery ?? "").Trim().ToLowerInvariant();
            // With nothing typed, the highlighted suggestion is used. A row past the end of the
            // list gives an empty query, which matches nothing and returns null.
            if (q.Length == 0) q = _browserTerms.Count > _selectedRow ? _browserTerms[_selectedRow] : "";

            if (q.Contains("career")) return "Career";
            if (q.Contains("court")) return "Court";
            if (q.Contains("email")) return "Email";
            if (q.Contains("message")) return "Messages";
            if (q.Contains("contact")) return "Contacts";
            if (q.Contains("dispatch")) return "Dispatch";
            if (q.Contains("officer")) return "OfficerTracker";
            if (q.Contains("evidence")) return "Evidence";
            if (q.Contains("jail")) return "Jail";
            if (q.Contains("report")) return "Reports";
            if (q.Contains("record")) return "Records";
            if (q.Contains("warrant")) return "Warrants";
            if (q.Contains("setting")) return "Settings";
            if (q.Contains("update")) return "UpdateCenter";
            return null;
        }

        /// <summary>
        /// Switches straight into the app with that id as if opened from the desktop, and clears
        /// the query so returning to the Browser starts blank. An unknown id does nothing.
        /// </summary>
        private void OpenAppById(string id)
        {
            for (int i = 0; i < _apps.Count; i++)
            {
                if (_apps[i].Id == id)
                {
                    _selectedApp = i;
                    _selectedRow = 0;
                    ClearAppSubscreens();
                    _state = ComputerState.App;
                    _browserQuery = "";
                    _radio.Push("BCJF Browser opened " + _apps[i].Name + ".");
                    return;
                }
            }
        }

        /// <summary>
        /// Redrawn in full every tick in this order: dim layer, shell, then content, so later calls
        /// paint over earlier ones.
        /// </summary>
        private void DrawComputer()
        {
            // DRAW_RECT takes the centre and size as screen fractions, so this covers the whole
            // screen with black at alpha 120.
            if (_config.DimGameBackground) DrawRect(0.5f, 0.5f, 1f, 1f, 0, 0, 0, 120);
            DrawShell();

            if (_state == ComputerState.Desktop) DrawDesktop();
            else DrawAppWindow();
        }

        /// <summary>
        /// The frame is 0.84 wide and 0.74 tall around the screen centre, with a theme-coloured
        /// title bar near the top and a dark help bar near the bottom.
        /// </summary>
        private void DrawShell()
        {
            int r, g, b;
            GetThemeColor(out r, out g, out b);

            DrawRect(0.5f, 0.5f, 0.84f, 0.74f, 6, 8, 14, 245);
            DrawRect(0.5f, 0.135f, 0.84f, 0.055f, r, g, b, 245);
            DrawRect(0.5f, 0.86f, 0.84f, 0.055f, 8, 10, 16, 245);
            DrawText(GetComputerTitle(), 0.098f, 0.112f, 0.39f, 255, 255, 255, 255);

            DrawText(GetLiveClockText(), 0.670f, 0.106f, 0.30f, 235, 245, 255, 255);

            DrawText("Arrows = Navigate   Enter = Open/Select   Backspace = Back/Close   Type in Browser", 0.12f, 0.847f, 0.28f, 215, 225, 235, 255);
        }

        /// <summary>
        /// Lays the apps out left to right, five per row, starting at the top-left. App 7 lands at
        /// column 2, row 1, giving x = 0.155 + 2 × 0.145 = 0.445 and y = 0.205 + 0.125 = 0.330.
        /// </summary>
        private void DrawDesktop()
        {
            DrawWallpaperArea();
            int columns = 5;
            float startX = 0.155f;
            float startY = 0.205f;
            float cellW = 0.145f;
            float cellH = 0.125f;

            for (int i = 0; i < _apps.Count; i++)
            {
                int col = i % columns;
                int row = i / columns;
                // Rows past the fourth are not drawn, so at most 20 icons fit; the 15 apps fill
                // three rows.
                if (row > 3) return;
                DrawAppIcon(_apps[i], startX + col * cellW, startY + row * cellH, i == _selectedApp);
            }
        }

        /// <summary>
        /// The wallpaper is a flat colour chosen from keywords in the selected background's name;
        /// the PNG is only named, not drawn.
        /// </summary>
        private void DrawWallpaperArea()
        {
            int r, g, b;
            GetWallpaperColor(out r, out g, out b);
            DrawRect(0.500f, 0.490f, 0.79f, 0.64f, r, g, b, 220);
            DrawText("Desktop  |  " + GetAssetLabel(_backgrounds, _config.BackgroundIndex), 0.125f, 0.165f, 0.31f, 230, 240, 255, 255);
        }

        /// <summary>
        /// Draws a highlight behind the selected icon, an accent square with a one-letter glyph,
        /// the app name, and a red badge when the app has unread items.
        /// </summary>
        private void DrawAppIcon(ComputerApp app, float x, float y, bool selected)
        {
            int r, g, b;
            GetAccentColor(out r, out g, out b);
            if (selected) DrawRect(x + 0.052f, y + 0.044f, 0.112f, 0.100f, r, g, b, 120);
            DrawRect(x + 0.052f, y + 0.030f, 0.052f, 0.052f, r, g, b, 230);
            DrawText(GetAppGlyph(app.Id), x + 0.039f, y + 0.012f, 0.34f, 255, 255, 255, 255);
            DrawText(app.Name, x + 0.004f, y + 0.066f, 0.245f, 255, 255, 255, 255);

            int badge = GetLiveBadgeCount(app.Id);
            if (badge > 0)
            {
                // Counts above 10 show as "10+"; for example, 12 unread warrants show 10+.
                string n = badge > 10 ? "10+" : badge.ToString();
                DrawRect(x + 0.086f, y + 0.010f, 0.034f, 0.026f, 210, 20, 35, 245);
                DrawText(n, x + 0.075f, y - 0.004f, 0.215f, 255, 255, 255, 255);
            }
        }

        /// <summary>
        /// Counts unread notification keys for an app. Update Center instead counts apps with a
        /// newer latest version. Any exception gives 0 so drawing never fails on bad data.
        /// </summary>
        private int GetLiveBadgeCount(string appId)
        {
            if (appId == "UpdateCenter") return GetAvailableAppUpdates().Count;
            int count = 0;
            try { foreach (string key in GetNotificationKeys(appId)) { if (!_readNotificationKeys.Contains(key)) count++; } }
            catch { return 0; }
            return count;
        }

        /// <summary>
        /// Builds the current notification keys for an app from live database records. Keys embed
        /// changing values such as a unit status or a cell's occupancy, so a change produces a new,
        /// unread key: cell 2 going from one to two occupants turns "jail:cell:2:1" into
        /// "jail:cell:2:2".
        /// </summary>
        private List<string> GetNotificationKeys(string appId)
        {
            List<string> keys = new List<string>();
            try
            {
                // Every case not marked Finalized is a Court notification; Safe falls back to the
                // civilian id when the case id is blank.
                if (appId == "Court")
                {
                    foreach (var c in _db.Court.Cases.Where(x => x.Status != "Finalized"))
                        keys.Add("court:" + Safe(c.Id, c.CivilianId));
                }
                else if (appId == "Email")
                {
                    foreach (var e in _db.Court.Cases.Where(x => x.Status == "Scheduled" || x.Status == "Pending"))
                        keys.Add("email:case:" + Safe(e.Id, e.CivilianId));
                }
                else if (appId == "Messages")
                {
                    // Units whose status text contains need, backup or transport (any case) each
                    // give a key that includes the full status, and a missing status counts as
                    // Available and gives none.
                    foreach (var u in _db.Officers.Units)
                    {
                        string status = Safe(u.Status, "Available");
                        string sl = status.ToLowerInvariant();

                        if (sl.Contains("need") || sl.Contains("backup") || sl.Contains("transport"))
                            keys.Add("message:unit:" + Safe(u.Callsign, "unit") + ":" + status);
                    }

                    // One shared key is added whenever any case is Scheduled, so it is read once
                    // and stays read until that key is removed from the read set.
                    if (_db.Court.Cases.Any(x => x.Status == "Scheduled"))
                        keys.Add("message:dispatch:court-scheduled");
                }
                else if (appId == "Warrants")
                {
                    foreach (var civ in _db.Civilians.Civilians)
                        foreach (var w in civ.Warrants.Where(w => w.Status == "Active"))
                            keys.Add("warrant:" + civ.Id + ":" + Safe(w.Name, w.Reason));
                }
                else if (appId == "Evidence")
                {
                    // Including the evidence date ticks keeps two unprocessed items of the same
                    // type for one civilian apart.
                    foreach (var civ in _db.Civilians.Civilians)
                        foreach (var ev in civ.Evidence.Where(e => !e.Processed))
                            keys.Add("evidence:" + civ.Id + ":" + Safe(ev.Type, ev.Result) + ":" + ev.Date.Ticks);
                }
                else if (appId == "Jail")
                {
                    foreach (var cell in _db.Jail.Cells)
                    {
                        // Uses the CivilianIds count when that list exists, otherwise treats
                        // Occupied as one occupant.
                        int occ = cell.CivilianIds != null ? cell.CivilianIds.Count : (cell.Occupied ? 1 : 0);
                        if (occ > 0) keys.Add("jail:cell:" + cell.CellNumber + ":" + occ);
                    }
                }
            }
            catch { }
            return keys;
        }

        /// <summary>
        /// Adds the app's current keys to the read set and saves only when the set grew. Keys
        /// created later by new data still show as unread.
        /// </summary>
        private void MarkAppNotificationsRead(string appId)
        {
            int before = _readNotificationKeys.Count;
            foreach (string key in GetNotificationKeys(appId)) _readNotificationKeys.Add(key);
            if (_readNotificationKeys.Count != before)
            {
                SaveReadState();
                LogDebug(appId + " notifications marked read.");
            }
        }

        /// <summary>
        /// Draws the window frame and version title, then delegates to one Draw method chosen by
        /// app id. An id without a branch gets an empty window.
        /// </summary>
        private void DrawAppWindow()
        {
            ComputerApp app = GetSelectedApp();
            if (app == null) return;

            int r, g, b;
            GetThemeColor(out r, out g, out b);
            DrawRect(0.5f, 0.490f, 0.78f, 0.62f, 12, 16, 24, 240);
            DrawRect(0.5f, 0.198f, 0.78f, 0.055f, r, g, b, 245);
            DrawText("BCJF " + app.Name.ToUpper() + "  v" + app.InstalledVersion, 0.132f, 0.175f, 0.35f, 255, 255, 255, 255);

            if (app.Id == "Career") DrawCareerApp();
            else if (app.Id == "Court") DrawCourtApp();
            else if (app.Id == "Email") DrawEmailApp();
            else if (app.Id == "Messages") DrawMessagesApp();
            else if (app.Id == "Contacts") DrawContactsApp();
            else if (app.Id == "Dispatch") DrawDispatchApp();
            else if (app.Id == "OfficerTracker") DrawOfficerTrackerApp();
            else if (app.Id == "Evidence") DrawEvidenceApp();
            else if (app.Id == "Jail") DrawJailApp();
            else if (app.Id == "Reports") DrawReportsApp();
            else if (app.Id == "Records") DrawRecordsApp();
            else if (app.Id == "Warrants") DrawWarrantsApp();
            else if (app.Id == "Browser") DrawBrowserApp();
            else if (app.Id == "Settings") DrawSettingsApp();
            else if (app.Id == "UpdateCenter") DrawUpdateCenterApp();
        }

        /// <summary>
        /// Prefers the career system's player profile and otherwise falls back to the database's
        /// PLAYER officer. Any exception leaves officer null and shows the fallback line.
        /// </summary>
        private void DrawCareerApp()
        {
            OfficerProfile officer = null;
            try { officer = _career != null ? _career.EnsurePlayerCareer() : _db.GetOrCreateOfficer("PLAYER"); }
            catch { }

            if (officer == null) { DrawLine(0, "No officer profile found."); return; }
            DrawLine(0, "Officer: " + officer.DisplayName);
            DrawLine(1, "Department: " + Safe(officer.Department, "LSPD") + " | Division: " + Safe(officer.Division, "Patrol"));
            DrawLine(2, "Callsign: " + Safe(officer.Callsign, "Unassigned"));
            DrawLine(3, "Rank: " + Safe(officer.Rank, "Cadet") + " | XP: " + officer.XP);
            DrawLine(4, "Performance Points: " + officer.PerformancePoints);
            DrawLine(5, "Stops: " + officer.TrafficStopsCompleted + " | Arrests: " + officer.ArrestsMade + " | Citations: " + officer.CitationsIssued);
            DrawLine(6, "Evidence: " + officer.EvidenceCollected + " | Bookings: " + officer.PrisonersBooked + " | Transfers: " + officer.PrisonTransportsCompleted);
        }

        private void DrawCourtApp()
        {
            DrawLine(0, "Pending Cases: " + GetLiveBadgeCount("Court"));
            DrawLine(1, "Finalized Cases: " + SafeCount(() => _db.Court.Cases.Count(x => x.Status == "Finalized")));
            DrawLine(2, "Bail/Bond: Online");
            DrawLine(3, "Bounty/Failure-To-Appear: Online");
            DrawLine(4, "Use the Court Database panel for full case details.");
            DrawLine(5, "Evidence scores and sentencing sync with BCJF court records.");
        }

        /// <summary>
        /// Three views in priority order: document viewer, open email, inbox. This mirrors the
        /// checks in ActivateCurrentAppRow and CloseOpenSubscreen.
        /// </summary>
        private void DrawEmailApp()
        {
            if (_activeDocumentTitle != null)
            {
                DrawDocumentViewer();
            }
            else if (_activeEmailSubject != null)
            {
                DrawLine(0, "Email: " + _activeEmailSubject);
                DrawLine(1, "From: " + GetEmailSender(_activeEmailSubject));
                DrawLine(2, "Status: Opened / Read");
                DrawLine(3, "Attachment: BCJF case document available");
                DrawSelectableLine(5, "Open Attachment", _selectedRow == 0);
                DrawSelectableLine(6, "Reply with acknowledgement", _selectedRow == 1);
                DrawSelectableLine(7, "Forward to Records Division", _selectedRow == 2);
                DrawLine(10, "Backspace = return to inbox");
            }
            else
            {
                // The two header lines push the list down, so subject i is drawn on screen row i +
                // 2 but is still selected when _selectedRow equals i.
                int row = 0;
                DrawLine(row++, "BCJF Email Inbox | Unread: " + GetLiveBadgeCount("Email"));
                DrawLine(row++, "Enter = open selected email");

                List<string> subjects = GetEmailSubjects();
                if (subjects.Count == 0)
                {
                    DrawLine(row++, "No court emails right now.");
                }
                else
                {
                    // Opening an email adds its "email:subject:" key, so that row shows Read.
                    for (int i = 0; i < subjects.Count && i < 9; i++)
                    {
                        string key = "email:subject:" + subjects[i];
                        string state = _readNotificationKeys.Contains(key) ? "Read" : "Unread";
                        DrawSelectableLine(row++, "[" + state + "] " + subjects[i], _selectedRow == i);
                    }
                }
            }
        }

        /// <summary>
        /// The quick replies sit on screen rows 4 to 8 but are selected by _selectedRow 0 to 4,
        /// matching GetQuickReply's row numbers.
        /// </summary>
        private void DrawMessagesApp()
        {
            if (_activeConversation != null)
            {
                DrawLine(0, "Messages with " + _activeConversation);
                DrawLine(1, _activeConversation + ": Unit status received. Standing by.");
                DrawLine(2, "You: Select a quick response below.");

                DrawSelectableLine(4, "Are you available?", _selectedRow == 0);
                DrawSelectableLine(5, "Respond to my location.", _selectedRow == 1);
                DrawSelectableLine(6, "Hold position.", _selectedRow == 2);
                DrawSelectableLine(7, "Send me an update.", _selectedRow == 3);
                DrawSelectableLine(8, "Copy. Thank you.", _selectedRow == 4);

                DrawLine(11, "Enter = send selected response | Backspace = conversations");
            }
            else
            {
                int row = 0;
                DrawLine(row++, "BCJF Messages | Unread: " + GetLiveBadgeCount("Messages"));
                DrawLine(row++, "Enter = open selected conversation");

                List<string> people = GetMessagePeople();
                if (people.Count == 0)
                {
                    DrawLine(row++, "No active conversations.");
                }
                else
                {
                    for (int i = 0; i < people.Count && i < 10; i++)
                    {
                        string state = GetLiveBadgeCount("Messages") > 0 && i == 0 ? "Unread" : "Read";
                        DrawSelectableLine(row++, "[" + state + "] " + people[i], _selectedRow == i);
                    }
                }
            }
        }

        /// <summary>
        /// The call options use screen rows 4 to 8 for _selectedRow 0 to 4, matching
        /// GetCallDialogueOption; the status line comes from the outcome drawn in
        /// StartContactCallFromSelectedRow.
        /// </summary>
        private void DrawContactsApp()
        {
            if (_activeContactCall != null)
            {
                DrawLine(0, "Active Call: " + _activeContactCall);
                DrawLine(1, "Call Status: " + Safe(_activeContactCallStatus, "Ringing"));

                if (_activeContactCallStatus == "Connected")
                    DrawLine(2, _activeContactCall + ": Go ahead, I'm listening.");
                else if (_activeContactCallStatus == "No Answer")
                    DrawLine(2, "No answer. They may call back later.");
                else if (_activeContactCallStatus == "Busy")
                    DrawLine(2, "Line busy. Try again or wait for callback.");
                else
                    DrawLine(2, "Ringing...");

                DrawSelectableLine(4, "Request case update.", _selectedRow == 0);
                DrawSelectableLine(5, "Ask for transport status.", _selectedRow == 1);
                DrawSelectableLine(6, "Request supervisor guidance.", _selectedRow == 2);
                DrawSelectableLine(7, "Confirm information received.", _selectedRow == 3);
                DrawSelectableLine(8, "End call.", _selectedRow == 4);

                DrawLine(11, "Enter = say selected line | Backspace = end/contacts");
            }
            else
            {
                DrawLine(0, "BCJF Contacts | Enter = Call Selected Contact");
                List<string> contacts = GetContactPeople();
                int row = 1;
                // Ten contacts are shown at a time, scrolled so the selected one stays in view.
                int first = Math.Max(0, _selectedRow - 9);
                // With _selectedRow 14, first is 5, so contacts 5 to 14 are drawn on rows 1 to 10
                // with the last one highlighted.
                for (int i = first; i < contacts.Count && i < first + 10; i++) DrawSelectableLine(row++, contacts[i], _selectedRow == i);
            }
        }

        /// <summary>
        /// Shows settings flags only; nothing here reads the database.
        /// </summary>
        private void DrawDispatchApp()
        {
            DrawLine(0, "Dispatch Console");
            DrawLine(1, "Radio Network: " + (_settings.Radio.EnableRadioNetwork ? "Online" : "Disabled"));
            DrawLine(2, "AI Officers: " + (_settings.AI.EnableAIOfficers ? "Online" : "Disabled"));
            DrawLine(3, "Backup Responders: " + _settings.AI.MaxBackupResponders);
            DrawLine(4, "Traffic Stops: " + (_settings.Systems.EnableTrafficStops ? "Online" : "Disabled"));
        }

        private void DrawOfficerTrackerApp()
        {
            int row = 0;
            DrawLine(row++, "Active Officer Units");
            try { foreach (var u in _db.Officers.Units.Take(8)) DrawLine(row++, u.Callsign + " | " + u.Rank + " | " + u.Division + " | " + u.Status); }
            catch { }
            // Row still being 1 means the header was the only line, either because there were no
            // units or because the lookup threw.
            if (row == 1) DrawLine(row++, "No active units loaded.");
        }

        private void DrawEvidenceApp()
        {
            CivilianProfile civ = GetLatestCivilian();
            if (civ == null) { DrawLine(0, "No civilian/evidence record loaded."); return; }
            DrawLine(0, "Subject: " + civ.FullName);
            DrawLine(1, "Evidence Records: " + civ.Evidence.Count);
            DrawLine(2, "Unprocessed: " + civ.Evidence.Count(x => !x.Processed));
            DrawLine(3, "Court Ready: " + civ.Evidence.Count(x => x.CourtReady));
            DrawLine(4, "Chain of custody sync: Online");
        }

        private void DrawJailApp()
        {
            DrawLine(0, "Holding Cells");
            int row = 1;
            // Only the first three cells are listed. Occupancy uses the same rule as the Jail
            // notification keys, and the capacity comes from the prison-transfer settings.
            try { foreach (var c in _db.Jail.Cells.Take(3)) { int occ = c.CivilianIds != null ? c.CivilianIds.Count : (c.Occupied ? 1 : 0); DrawLine(row++, "Cell " + c.CellNumber + " | " + occ + "/" + _settings.PrisonTransfer.MaxPrisonersPerCell + " | " + (c.Locked ? "Locked" : "Unlocked")); } }
            catch { }
            // Transfers with any status other than Complete count as queued.
            DrawLine(6, "Queued Transfers: " + SafeCount(() => _db.Jail.Transfers.Count(x => x.Status != "Complete")));
        }

        /// <summary>
        /// With a report type chosen, shows a draft for the most recent civilian with its three
        /// actions on rows 8 to 10, matching _selectedRow 0 to 2 in ActivateCurrentAppRow.
        /// Otherwise it lists the report types.
        /// </summary>
        private void DrawReportsApp()
        {
            if (_activeReportType != null)
            {
                CivilianProfile subject = GetLatestCivilian();
                DrawLine(0, "Report Draft: " + _activeReportType);
                DrawLine(1, "Officer: PLAYER");
                DrawLine(2, "Subject: " + (subject != null ? subject.FullName : "No active subject"));
                DrawLine(3, "Date: " + DateTime.Now.ToString("MMMM d, yyyy h:mm tt"));
                DrawLine(4, "Narrative: Auto-generated from BCJF records.");
                DrawLine(5, "Evidence: " + (subject != null ? subject.Evidence.Count.ToString() : "0"));
                DrawLine(6, "Court Sync: Ready");

                DrawSelectableLine(8, "Submit Report", _selectedRow == 0);
                DrawSelectableLine(9, "Email Copy To Supervisor", _selectedRow == 1);
                DrawSelectableLine(10, "Save Draft", _selectedRow == 2);
                DrawLine(12, "Backspace = report type list");
            }
            else
            {
                int row = 0;
                DrawLine(row++, "Create Report | Enter = generate selected report");

                List<string> reports = GetReportTypes();
                for (int i = 0; i < reports.Count && i < 10; i++)
                {
                    DrawSelectableLine(row++, reports[i], _selectedRow == i);
                }
            }
        }

        private void DrawRecordsApp()
        {
            DrawLine(0, "Civilian Profiles: " + SafeCount(() => _db.Civilians.Civilians.Count));
            DrawLine(1, "Officer Profiles: " + SafeCount(() => _db.Officers.Officers.Count));
            DrawLine(2, "Court Cases: " + SafeCount(() => _db.Court.Cases.Count));
            DrawLine(3, "Jail Cells: " + SafeCount(() => _db.Jail.Cells.Count));
            DrawLine(4, "Custody Records: " + SafeCount(() => _db.Jail.Custody.Count));
        }

        /// <summary>
        /// Lists up to seven civilians with at least one Active warrant; the fallback line appears
        /// when none were drawn.
        /// </summary>
        private void DrawWarrantsApp()
        {
            int row = 0;
            DrawLine(row++, "Active Warrants: " + GetLiveBadgeCount("Warrants"));
            try { foreach (var c in _db.Civilians.Civilians.Where(c => c.Warrants.Any(w => w.Status == "Active")).Take(7)) DrawLine(row++, c.FullName + " | " + c.Warrants.Count(w => w.Status == "Active") + " active"); }
            catch { }
            if (row == 1) DrawLine(row++, "No active warrants.");
        }

        /// <summary>
        /// Filters the suggestions by the typed query and shows up to eight of them starting on
        /// screen row 3.
        /// </summary>
        private void DrawBrowserApp()
        {
            DrawLine(0, "BCJF Browser");
            DrawLine(1, "Search: " + (_browserQuery.Length == 0 ? "<type allowed app name>" : _browserQuery));
            DrawLine(2, "Allowed searches only:");
            int row = 3;
            string q = _browserQuery.ToLowerInvariant();
            foreach (string term in _browserTerms.Where(t => _browserQuery.Length == 0 || t.Contains(q)).Take(8))
            {
                // row++ runs before the third argument, so for the first term row has become 4 and
                // row - 4 is 0, which lines each term up with _selectedRow counted from zero.
                DrawSelectableLine(row++, term, row - 4 == _selectedRow);
            }
            DrawLine(11, "Enter = open result | Backspace = delete typed letter");
        }

        /// <summary>
        /// Row numbers here must match the row cases in CycleSetting, because LEFT and RIGHT act on
        /// whatever setting has that number.
        /// </summary>
        private void DrawSettingsApp()
        {
            DrawSelectableLine(0, "Background: " + GetAssetLabel(_backgrounds, _config.BackgroundIndex), _selectedRow == 0);
            DrawSelectableLine(1, "Theme: " + GetAssetLabel(_themes, _config.ThemeIndex), _selectedRow == 1);
            DrawSelectableLine(2, "Accent: " + GetAssetLabel(_accents, _config.AccentIndex), _selectedRow == 2);
            DrawSelectableLine(3, "Pause Game When Open: " + _config.PauseGameWhenOpen, _selectedRow == 3);
            DrawSelectableLine(4, "Dim Game Background: " + _config.DimGameBackground, _selectedRow == 4);
            DrawSelectableLine(5, "Sync Real World Clock: " + _config.SyncRealWorldClock, _selectedRow == 5);
            DrawSelectableLine(6, "24-Hour Clock: " + _config.Use24HourClock, _selectedRow == 6);
            DrawSelectableLine(7, "Full Date: " + _config.ShowFullDate, _selectedRow == 7);
            DrawSelectableLine(8, "Debug Logging: " + _config.EnableDebugLogging, _selectedRow == 8);
            DrawSelectableLine(9, "Computer Title: " + GetComputerTitle(), _selectedRow == 9);
            DrawSelectableLine(10, "Font: " + GetAssetLabel(_computerFonts, _config.FontIndex), _selectedRow == 10);
            DrawSelectableLine(11, "Date Style: " + GetAssetLabel(_dateFormats, _config.DateFormatIndex), _selectedRow == 11);
            DrawLine(12, "LEFT/RIGHT changes selected setting and saves computer.ini.");
        }

        /// <summary>
        /// Lists apps whose latest version is newer than the installed one, at most nine, on screen
        /// rows 4 onward.
        /// </summary>
        private void DrawUpdateCenterApp()
        {
            List<ComputerApp> updates = GetAvailableAppUpdates();
            DrawLine(0, "BCJF Update Center | Computer OS 0.1.0 Beta");
            DrawLine(1, "Updates Available: " + updates.Count);
            DrawLine(2, "Enter = install selected app update. Skipped apps stay on old version.");

            if (updates.Count == 0)
            {
                DrawLine(4, "All installed apps are current.");
                DrawLine(6, "Future BCJF releases can update one app without forcing every app.");
                DrawLine(7, "Example: Messages can jump from 1.0.0 directly to 3.0.0.");
                DrawLine(9, "Installed apps remain saved in computer_apps.xml.");
            }
            else
            {
                for (int i = 0; i < updates.Count && i < 9; i++)
                {
                    ComputerApp app = updates[i];
                    DrawSelectableLine(4 + i, app.Name + "  " + app.InstalledVersion + " -> " + app.LatestVersion + " | " + app.UpdateNotes, _selectedRow == i);
                }
            }
        }

        /// <summary>
        /// Writes both version files only when missing, with every current app at 1.0.0; existing
        /// files are left alone so installed versions persist.
        /// </summary>
        private void EnsureAppVersionFiles()
        {
            try
            {
                if (!File.Exists(_installedAppsFile))
                {
                    using (StreamWriter sw = new StreamWriter(_installedAppsFile, false))
                    {
                        sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                        sw.WriteLine("<BCJFComputerInstalledApps>");
                        foreach (ComputerApp app in _apps)
                            sw.WriteLine("  <App id=\"" + app.Id + "\" name=\"" + app.Name + "\" version=\"1.0.0\" installed=\"true\" />");
                        sw.WriteLine("</BCJFComputerInstalledApps>");
                    }
                }

                if (!File.Exists(_availableUpdatesFile))
                {
                    using (StreamWriter sw = new StreamWriter(_availableUpdatesFile, false))
                    {
                        sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                        sw.WriteLine("<BCJFComputerAvailableUpdates frameworkVersion=\"" + BCJFVersion.Current + "\">");
                        foreach (ComputerApp app in _apps)
                            sw.WriteLine("  <App id=\"" + app.Id + "\" latestVersion=\"1.0.0\" notes=\"Current beta release.\" />");
                        sw.WriteLine("</BCJFComputerAvailableUpdates>");
                    }
                }
            }
            catch (Exception ex)
            {
                LogAlways("[COMPUTER] Failed to ensure app version files: " + ex.Message);
            }
        }

        /// <summary>
        /// Starts every app at 1.0.0, overlays values read from the two XML files line by line,
        /// then copies the result onto the ComputerApp objects. A read failure keeps whatever was
        /// loaded before it.
        /// </summary>
        private void LoadAppVersionFiles()
        {
            _installedAppVersions.Clear();
            _latestAppVersions.Clear();
            _appUpdateNotes.Clear();

            foreach (ComputerApp app in _apps)
            {
                _installedAppVersions[app.Id] = "1.0.0";
                _latestAppVersions[app.Id] = "1.0.0";
                _appUpdateNotes[app.Id] = "Current beta release.";
            }

            try
            {
                if (File.Exists(_installedAppsFile))
                {
                    foreach (string raw in File.ReadAllLines(_installedAppsFile))
                    {
                        string line = raw.Trim();
                        // Only trimmed lines starting with "<App " are read, so each App element
                        // must sit on its own line.
                        if (!line.StartsWith("<App ")) continue;
                        string id = XmlAttr(line, "id");
                        string version = XmlAttr(line, "version");
                        if (!string.IsNullOrWhiteSpace(id) && !string.IsNullOrWhiteSpace(version))
                            _installedAppVersions[id] = version;
                    }
                }

                if (File.Exists(_availableUpdatesFile))
                {
                    foreach (string raw in File.ReadAllLines(_availableUpdatesFile))
                    {
                        string line = raw.Trim();
                        if (!line.StartsWith("<App ")) continue;
                        string id = XmlAttr(line, "id");
                        string latest = XmlAttr(line, "latestVersion");
                        string notes = XmlAttr(line, "notes");
                        if (!string.IsNullOrWhiteSpace(id) && !string.IsNullOrWhiteSpace(latest))
                        {
                            _latestAppVersions[id] = latest;
                            // A missing or blank notes attribute becomes "Update available.", but
                            // only when the same line gives a latest version.
                            _appUpdateNotes[id] = string.IsNullOrWhiteSpace(notes) ? "Update available." : notes;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogAlways("[COMPUTER] Failed to load app versions: " + ex.Message);
            }

            // Entries for ids not in _apps stay in the dictionaries but never reach an app.
            foreach (ComputerApp app in _apps)
            {
                if (_installedAppVersions.ContainsKey(app.Id)) app.InstalledVersion = _installedAppVersions[app.Id];
                if (_latestAppVersions.ContainsKey(app.Id)) app.LatestVersion = _latestAppVersions[app.Id];
                if (_appUpdateNotes.ContainsKey(app.Id)) app.UpdateNotes = _appUpdateNotes[app.Id];
            }
        }
        /// <summary>
        /// Rewrites computer_apps.xml from the apps' current installed versions; only ids present
        /// in _apps are written.
        /// </summary>
        private void GenerateAppVersionXml()
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(_installedAppsFile, false))
                {
                    sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                    sw.WriteLine("<BCJFComputerInstalledApps>");
                    foreach (ComputerApp app in _apps)
                    {
                        sw.WriteLine("  <App id=\"" + app.Id + "\" name=\"" + app.Name + "\" version=\"" + app.InstalledVersion + "\" installed=\"true\" />");
                    }
                    sw.WriteLine("</BCJFComputerInstalledApps>");
                }
            }
            catch (Exception ex)
            {
                LogAlways("[COMPUTER] Failed to save installed app versions: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns apps in grid order whose LatestVersion is greater than InstalledVersion by
        /// CompareVersions; an equal or older latest version is not an update.
        /// </summary>
        private List<ComputerApp> GetAvailableAppUpdates()
        {
            List<ComputerApp> updates = new List<ComputerApp>();
            foreach (ComputerApp app in _apps)
            {
                if (CompareVersions(app.LatestVersion, app.InstalledVersion) > 0)
                    updates.Add(app);
            }
            return updates;
        }

        /// <summary>
        /// Installs by copying the latest version into the installed one and saving the file at
        /// once, so a skipped app keeps its old version.
        /// </summary>
        private void InstallAppUpdate(string appId)
        {
            foreach (ComputerApp app in _apps)
            {
                if (app.Id == appId)
                {
                    app.InstalledVersion = app.LatestVersion;
                    _installedAppVersions[app.Id] = app.InstalledVersion;
                    GenerateAppVersionXml();
                    MarkAppNotificationsRead("UpdateCenter");
                    return;
                }
            }
        }

        /// <summary>
        /// Compares with System.Version, so "3.0.0" is greater than "1.0.0" and "1.10.0" is greater
        /// than "1.9.0". Text that does not parse counts as 0.0.0, so an unparsable latest version
        /// never shows as an update.
        /// </summary>
        private int CompareVersions(string latest, string installed)
        {
            Version l;
            Version i;
            if (!Version.TryParse(latest, out l)) l = new Version(0, 0, 0);
            if (!Version.TryParse(installed, out i)) i = new Version(0, 0, 0);
            return l.CompareTo(i);
        }

        /// <summary>
        /// Returns the text between the first case-insensitive attr=" and the next quote, or ""
        /// when either is missing. XML entities are not decoded.
        /// </summary>
        private string XmlAttr(string line, string attr)
        {
            string marker = attr + "=\"";
            int start = line.IndexOf(marker, StringComparison.OrdinalIgnoreCase);
            if (start < 0) return "";
            start += marker.Length;
            int end = line.IndexOf("\"", start);
            if (end < 0) return "";
            return line.Substring(start, end - start);
        }

        /// <summary>
        /// Written once as a plain-text notice; any failure is ignored.
        /// </summary>
        private void EnsureComputerSaveInfoFile()
        {
            try
            {
                if (File.Exists(_computerSaveInfoFile)) return;
                File.WriteAllText(_computerSaveInfoFile,
                    "BCJF SAVE WARNING\n\n" +
                    "BCJF saves career, points, XP, rank, court, jail, evidence, computer read states, and app versions inside the BCJusticeFramework data/config folders.\n" +
                    "Do not delete your BCJF save/profile files unless you want to start over.\n" +
                    "If you accidentally delete them, restore them from the Recycle Bin or backup folder before launching again.\n");
            }
            catch { }
        }


        /// <summary>
        /// Text rows start at y 0.245 and step 0.041 per row, so row 12 sits at 0.737, inside the
        /// app window.
        /// </summary>
        private void DrawLine(int row, string text) { DrawText(text, 0.150f, 0.245f + row * 0.041f, 0.31f, 235, 240, 245, 255); }
        /// <summary>
        /// The highlight bar is centred slightly below the text baseline so it sits behind the
        /// line, and the "&gt; " prefix marks the selection for readers without colour.
        /// </summary>
        private void DrawSelectableLine(int row, string text, bool selected)
        {
            float y = 0.245f + row * 0.041f;
            if (selected)
            {
                int r, g, b;
                GetAccentColor(out r, out g, out b);
                DrawRect(0.490f, y + 0.017f, 0.68f, 0.035f, r, g, b, 95);
            }
            DrawText((selected ? "> " : "  ") + text, 0.150f, y, 0.31f, 235, 240, 245, 255);
        }

        /// <summary>
        /// Conversations come from up to twelve officer units; when none load, a fixed fallback
        /// list is used.
        /// </summary>
        private List<string> GetMessagePeople()
        {
            List<string> people = new List<string>();
            try { foreach (var u in _db.Officers.Units.Take(12)) people.Add(Safe(u.Callsign, "Unit") + " - " + Safe(u.Rank, "Officer")); }
            catch { }
            if (people.Count == 0) { people.Add("Dispatch Control"); people.Add("Sergeant Miles"); people.Add("Captain Harris"); people.Add("Evidence Processing"); people.Add("Prison Transport Coordinator"); }
            return people;
        }

        /// <summary>
        /// Always starts with the built-in contacts, rebuilding them if empty, then appends up to
        /// eight officer units. HandleAppInput caps the row at this count.
        /// </summary>
        private List<string> GetContactPeople()
        {
            if (_defaultContacts.Count == 0) BuildDefaultContacts();

            List<string> people = new List<string>(_defaultContacts);

            try
            {
                foreach (var u in _db.Officers.Units.Take(8))
                    people.Add(Safe(u.Callsign, "Unit") + " - " + Safe(u.Rank, "Officer"));
            }
            catch { }

            return people;
        }

        /// <summary>
        /// Up to eight court notices for unfinalized cases and up to four evidence notices are
        /// listed; when both give none, a fixed set of three welcome subjects fills the inbox.
        /// </summary>
        private List<string> GetEmailSubjects()
        {
            List<string> subjects = new List<string>();
            try
            {
                foreach (var c in _db.Court.Cases.Where(x => x.Status != "Finalized").Take(8)) subjects.Add("Court Notice - " + GetCivilianName(c.CivilianId));
                foreach (var civ in _db.Civilians.Civilians.Where(x => x.Evidence.Any(e => !e.Processed)).Take(4)) subjects.Add("Evidence Processing - " + civ.FullName);
            }
            catch { }
            if (subjects.Count == 0) { subjects.Add("Welcome To BCJF Computer OS"); subjects.Add("Dispatch Bulletin - Patrol Briefing"); subjects.Add("Records Division - System Ready"); }
            return subjects;
        }

        /// <summary>
        /// The sender is chosen by the first keyword found in the lowercased subject, in the order
        /// court, evidence, dispatch.
        /// </summary>
        private string GetEmailSender(string subject)
        {
            string s = subject.ToLowerInvariant();
            if (s.Contains("court")) return "Court Clerk";
            if (s.Contains("evidence")) return "Evidence Processing";
            if (s.Contains("dispatch")) return "Dispatch Control";
            return "BCJF System";
        }

        private string GetQuickReply(int row)
        {
            if (row == 0) return "Are you available?";
            if (row == 1) return "Respond to my location.";
            if (row == 2) return "Hold position.";
            if (row == 3) return "Send me an update.";
            return "Copy. Thank you.";
        }

        /// <summary>
        /// Every row of 4 or more returns "End call.", which ActivateCurrentAppRow treats as
        /// hanging up.
        /// </summary>
        private string GetCallDialogueOption(int row)
        {
            if (row == 0) return "Request case update.";
            if (row == 1) return "Ask for transport status.";
            if (row == 2) return "Request supervisor guidance.";
            if (row == 3) return "Confirm information received.";
            return "End call.";
        }

        private List<string> GetReportTypes()
        {
            return new List<string>
            {
                "Arrest Report",
                "Traffic Stop Report",
                "Evidence Report",
                "Use Of Force Report",
                "Prisoner Transfer Report",
                "Court Summary Report",
                "Incident Report",
                "Supervisor Memo",
                "Patrol Activity Report"
            };
        }

        /// <summary>
        /// The three actions sit on screen rows 9 to 11 but are selected by _selectedRow 0 to 2, as
        /// the Email branch of ActivateCurrentAppRow expects.
        /// </summary>
        private void DrawDocumentViewer()
        {
            DrawLine(0, "BCJF DOCUMENT VIEWER");
            DrawLine(1, _activeDocumentTitle);
            DrawLine(3, "Court / Records Form");
            DrawLine(4, "Generated: " + DateTime.Now.ToString("MMMM d, yyyy h:mm tt"));
            DrawLine(5, "Officer: PLAYER");
            DrawLine(6, "Summary: Review attached BCJF case information.");
            DrawLine(7, "Action Required: Review, sign, reply, or forward.");
            DrawSelectableLine(9, "Sign Document", _selectedRow == 0);
            DrawSelectableLine(10, "Forward Copy", _selectedRow == 1);
            DrawSelectableLine(11, "Return To Email", _selectedRow == 2);
        }

        /// <summary>
        /// Builds the top-bar clock from DateTime.Now, using 24-hour or 12-hour time with seconds.
        /// </summary>
        private string GetLiveClockText()
        {
            DateTime now = DateTime.Now; // USES COMPUTER REAL TIME, NEVER GTA TIME OF DAY
            string timePart = _config.Use24HourClock ? now.ToString("HH:mm:ss") : now.ToString("h:mm:ss tt");
            string datePart;

            // Wraps the index the same way as the settings list, and Math.Max keeps Mod from
            // getting a zero count before the formats are built.
            int safeDateIndex = Mod(_config.DateFormatIndex, Math.Max(1, _dateFormats.Count));
            // Turning off the full date forces the numeric month/day/year form whatever
            // DateFormatIndex is; otherwise index 1 to 5 picks a format and 0 uses the long
            // weekday form.
            if (!_config.ShowFullDate) datePart = now.ToString("MM/dd/yyyy");
            else if (safeDateIndex == 1) datePart = now.ToString("MMMM d, yyyy");
            else if (safeDateIndex == 2) datePart = now.ToString("MM/dd/yyyy");
            else if (safeDateIndex == 3) datePart = now.ToString("dddd d MMMM yyyy");
            else if (safeDateIndex == 4) datePart = now.ToString("d MMMM yyyy");
            else if (safeDateIndex == 5) datePart = now.ToString("yyyy-MM-dd");
            else datePart = now.ToString("dddd, MMMM d, yyyy");

            return timePart + "  |  " + datePart;
        }

        /// <summary>
        /// Falls back to the raw id when no civilian is found or the lookup throws.
        /// </summary>
        private string GetCivilianName(string id) { try { var c = _db.GetById(id); return c != null ? c.FullName : id; } catch { return id; } }
        /// <summary>
        /// The most recent civilian is taken to be the last one in the list; an empty list or an
        /// error gives null.
        /// </summary>
        private CivilianProfile GetLatestCivilian() { try { if (_db.Civilians.Civilians.Count == 0) return null; return _db.Civilians.Civilians[_db.Civilians.Civilians.Count - 1]; } catch { return null; } }
        /// <summary>
        /// Wraps a count query so any exception from missing collections shows as 0.
        /// </summary>
        private int SafeCount(Func<int> count) { try { return count(); } catch { return 0; } }

        /// <summary>
        /// Fills the fixed title, font and date-style choices, then wraps the loaded indexes into
        /// their ranges, so LoadComputerConfig must run first.
        /// </summary>
        private void BuildComputerOptionLists()
        {
            _computerTitles.Clear();
            _computerTitles.AddRange(new string[]
            {
                "BCJF COMPUTER OS",
                "BCJF MDT",
                "BCJF COMMAND CENTER",
                "BCJF PATROL TERMINAL",
                "BCJF JUSTICE DESKTOP",
                "BCJF FIELD COMPUTER",
                "BCJF RECORDS TERMINAL",
                "BCJF MOBILE DATA COMPUTER",
                "BCJF PATROL LAPTOP",
                "BCJF DISPATCH TERMINAL",
                "BCJF COURT LINK",
                "BCJF EVIDENCE DESK",
                "BCJF WATCH COMMAND",
                "BCJF SHERIFF TERMINAL",
                "BCJF STATE TERMINAL",
                "BCJF PARK RANGER TERMINAL",
                "BCJF FIRE RESCUE TERMINAL",
                "BCJF EMS TERMINAL",
                "BCJF FIB SECURE DESKTOP",
                "BCJF NOOSE SECURE TERMINAL"
            });

            _computerFonts.Clear();
            _computerFonts.AddRange(new string[] { "Default", "Condensed", "Mono", "Formal", "Bold", "Digital", "Clean", "Command", "Terminal", "Dispatch", "Court", "Records", "Tactical", "Modern" });
            _dateFormats.Clear();
            _dateFormats.AddRange(new string[] { "Friday, June 27, 2026", "June 27, 2026", "06/27/2026", "Friday 27 June 2026", "27 June 2026", "2026-06-27" });

            _config.TitleIndex = Mod(_config.TitleIndex, _computerTitles.Count);
            _config.FontIndex = Mod(_config.FontIndex, _computerFonts.Count);
            _config.DateFormatIndex = Mod(_config.DateFormatIndex, _dateFormats.Count);
        }




        /// <summary>
        /// The fixed contacts shown before any officer units, in this order.
        /// </summary>
        private void BuildDefaultContacts()
        {
            _defaultContacts.Clear();
            _defaultContacts.Add("Dispatch Control");
            _defaultContacts.Add("Judge Holder");
            _defaultContacts.Add("Judge Davis");
            _defaultContacts.Add("Judge Stone");
            _defaultContacts.Add("Captain Harris");
            _defaultContacts.Add("Sergeant Miles");
            _defaultContacts.Add("Evidence Processing");
            _defaultContacts.Add("Prison Transport Coordinator");
            _defaultContacts.Add("Records Division");
            _defaultContacts.Add("Internal Affairs Desk");
            _defaultContacts.Add("FBI Liaison");
            _defaultContacts.Add("Fire Department Dispatch");
            _defaultContacts.Add("EMS Supervisor");
            _defaultContacts.Add("Blaine County Sheriff Desk");
            _defaultContacts.Add("Park Ranger Station");
            _defaultContacts.Add("State Trooper Desk");
            _defaultContacts.Add("Court Clerk Office");
        }
        /// <summary>
        /// Uses a fixed title when the list has not been built yet.
        /// </summary>
        private string GetComputerTitle() { if (_computerTitles.Count == 0) return "BCJF COMPUTER OS"; return _computerTitles[Mod(_config.TitleIndex, _computerTitles.Count)]; }
        /// <summary>
        /// Maps the Font setting to a native text font id passed to SET_TEXT_FONT; several choices
        /// share an id, and index 0 uses id 0.
        /// </summary>
        private int GetFontId()
        {
            int safeFont = Mod(_config.FontIndex, Math.Max(1, _computerFonts.Count));

            if (safeFont == 1) return 4;
            if (safeFont == 2) return 0;
            if (safeFont == 3) return 1;
            if (safeFont == 4) return 7;
            if (safeFont == 5) return 6;
            if (safeFont == 6) return 0;
            if (safeFont == 7) return 4;
            if (safeFont == 8) return 0;
            if (safeFont == 9) return 4;
            if (safeFont == 10) return 1;
            if (safeFont == 11) return 0;
            if (safeFont == 12) return 7;
            if (safeFont == 13) return 0;
            return 0;
        }


        private void CallSelectedContact()
        {
            StartContactCallFromSelectedRow();
        }

        /// <summary>
        /// Starts a call to the contact under the cursor with an outcome drawn from the clock:
        /// DateTime.Now.Ticks modulo 100 gives 0 to 99, where 0 to 64 connects, 65 to 84 is busy
        /// and 85 to 99 is no answer. A value of 70, for example, gives Busy.
        /// </summary>
        private void StartContactCallFromSelectedRow()
        {
            List<string> contacts = GetContactPeople();
            int index = Clamp(_selectedRow, 0, Math.Max(0, contacts.Count - 1));
            string target = contacts.Count > 0 ? contacts[index] : "Dispatch";

            _activeContactCall = target;
            _selectedRow = 0;

            int result = Math.Abs((int)(DateTime.Now.Ticks % 100));

            if (result < 65)
                _activeContactCallStatus = "Connected";
            else if (result < 85)
                _activeContactCallStatus = "Busy";
            else
                _activeContactCallStatus = "No Answer";

            if (_activeContactCallStatus == "Connected")
                _radio.Push("BCJF Computer: " + target + " answered.");
            else if (_activeContactCallStatus == "Busy")
                _radio.Push("BCJF Computer calling " + target + "... line busy.");
            else
                _radio.Push("BCJF Computer calling " + target + "... no answer. Callback possible later.");

            LogDebug("Contact call started: " + target + " status=" + _activeContactCallStatus);
        }

        /// <summary>
        /// Reads one key per line, skipping blank lines and ; or # comments. A missing file leaves
        /// the set empty, so everything shows unread.
        /// </summary>
        private void LoadReadState()
        {
            _readNotificationKeys.Clear();
            try { if (!File.Exists(_readStateFile)) return; foreach (string raw in File.ReadAllLines(_readStateFile)) { string line = raw.Trim(); if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#")) continue; _readNotificationKeys.Add(line); } }
            catch (Exception ex) { LogAlways("[COMPUTER] Failed to load read-state: " + ex.Message); }
        }

        /// <summary>
        /// Writes the whole set sorted, one key per line, replacing the file.
        /// </summary>
        private void SaveReadState()
        {
            try { File.WriteAllLines(_readStateFile, _readNotificationKeys.OrderBy(x => x).ToArray()); }
            catch (Exception ex) { LogAlways("[COMPUTER] Failed to save read-state: " + ex.Message); }
        }

        /// <summary>
        /// Makes gradient PNGs for backgrounds, themes, accents and icons, plus round badges, in
        /// the asset root. The whole step is skipped once 25 or more top-level PNGs exist, and each
        /// file is written only if absent.
        /// </summary>
        private void EnsureDefaultComputerAssets()
        {
            try
            {
                Directory.CreateDirectory(_assetRoot);
                if (Directory.GetFiles(_assetRoot, "*.png", SearchOption.TopDirectoryOnly).Length >= 25) return;

                CreateSimplePng("background_default_blue.png", 1024, 576, Color.FromArgb(12, 30, 60), Color.FromArgb(30, 110, 210), "BCJF DEFAULT BLUE");
                CreateSimplePng("background_default_dark.png", 1024, 576, Color.FromArgb(5, 8, 14), Color.FromArgb(45, 55, 75), "BCJF DARK TERMINAL");
                CreateSimplePng("background_default_green.png", 1024, 576, Color.FromArgb(5, 35, 22), Color.FromArgb(35, 145, 80), "BCJF DISPATCH GREEN");
                CreateSimplePng("background_default_gold.png", 1024, 576, Color.FromArgb(45, 30, 6), Color.FromArgb(180, 135, 35), "BCJF COURT GOLD");
                CreateSimplePng("background_default_red.png", 1024, 576, Color.FromArgb(35, 5, 10), Color.FromArgb(150, 35, 45), "BCJF TACTICAL RED");
                CreateSimplePng("theme_default_blue.png", 512, 288, Color.FromArgb(18, 35, 65), Color.FromArgb(40, 130, 220), "THEME BLUE");
                CreateSimplePng("theme_default_dark.png", 512, 288, Color.FromArgb(10, 12, 18), Color.FromArgb(70, 80, 95), "THEME DARK");
                CreateSimplePng("theme_default_green.png", 512, 288, Color.FromArgb(10, 35, 24), Color.FromArgb(40, 190, 130), "THEME GREEN");
                CreateSimplePng("accent_default_blue.png", 256, 128, Color.FromArgb(20, 70, 120), Color.FromArgb(40, 130, 220), "BLUE");
                CreateSimplePng("accent_default_red.png", 256, 128, Color.FromArgb(120, 20, 30), Color.FromArgb(220, 60, 70), "RED");
                CreateSimplePng("accent_default_green.png", 256, 128, Color.FromArgb(20, 120, 80), Color.FromArgb(40, 190, 130), "GREEN");

                // These icon names use underscores and differ from the app ids; nothing in this
                // class loads them by name.
                string[] icons = new string[] { "career", "court", "email", "messages", "contacts", "dispatch", "officer_tracker", "evidence", "jail", "reports", "records", "warrants", "browser", "settings", "update_center" };
                foreach (string icon in icons) CreateSimplePng("icon_" + icon + ".png", 128, 128, Color.FromArgb(20, 70, 120), Color.FromArgb(40, 130, 220), icon.ToUpperInvariant());
                for (int i = 1; i <= 10; i++) CreateBadgePng("badge_" + i + ".png", i.ToString());
                CreateBadgePng("badge_10plus.png", "10+");
            }
            catch (Exception ex) { LogAlways("[COMPUTER] Failed to generate fallback PNG assets: " + ex.Message); }
        }

        /// <summary>
        /// Paints a vertical gradient one line at a time, darkens a header band and writes the
        /// label, then saves as PNG; an existing file is never replaced.
        /// </summary>
        private void CreateSimplePng(string fileName, int width, int height, Color start, Color end, string label)
        {
            string path = Path.Combine(_assetRoot, fileName);
            if (File.Exists(path)) return;

            using (Bitmap bmp = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                for (int y = 0; y < height; y++)
                {
                    // t runs from 0 on the top line to 1 on the bottom one. For a 288-high image,
                    // y 287 gives t 1, so the bottom line takes the end colour.
                    float t = height <= 1 ? 0f : (float)y / (height - 1);
                    int red = (int)((start.R * (1 - t)) + (end.R * t));
                    int green = (int)((start.G * (1 - t)) + (end.G * t));
                    int blue = (int)((start.B * (1 - t)) + (end.B * t));
                    using (Pen pen = new Pen(Color.FromArgb(red, green, blue))) g.DrawLine(pen, 0, y, width, y);
                }
                // The band is an eighth of the height but at least 42 pixels: 72 for a 576-high
                // background, 42 for a 128-high icon.
                using (Brush shade = new SolidBrush(Color.FromArgb(90, 0, 0, 0))) g.FillRectangle(shade, 0, 0, width, Math.Max(42, height / 8));
                // The font size scales with width but never drops below 12: 30 for a 1024-wide
                // image, 15 for 512, 12 for 128.
                using (Font f = new Font("Arial", Math.Max(12, width / 34), FontStyle.Bold))
                using (Brush text = new SolidBrush(Color.FromArgb(225, 255, 255, 255)))
                    g.DrawString(label, f, text, 18, 16);
                bmp.Save(path, ImageFormat.Png);
            }
        }

        /// <summary>
        /// Draws a 64-pixel red circle with a white ring and a centred label on a transparent
        /// background.
        /// </summary>
        private void CreateBadgePng(string fileName, string label)
        {
            string path = Path.Combine(_assetRoot, fileName);
            if (File.Exists(path)) return;
            using (Bitmap bmp = new Bitmap(64, 64))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                using (Brush fill = new SolidBrush(Color.FromArgb(245, 215, 15, 35))) g.FillEllipse(fill, 4, 4, 56, 56);
                using (Pen ring = new Pen(Color.FromArgb(180, 255, 255, 255), 3)) g.DrawEllipse(ring, 4, 4, 56, 56);
                // Three-character labels such as "10+" use a smaller font so they fit inside the
                // 56-pixel circle.
                using (Font f = new Font("Arial", label.Length > 2 ? 13 : 18, FontStyle.Bold))
                using (Brush text = new SolidBrush(Color.White))
                {
                    SizeF size = g.MeasureString(label, f);
                    // Centres the measured text on the image centre at 32,32, raised by one pixel.
                    g.DrawString(label, f, text, 32 - size.Width / 2, 32 - size.Height / 2 - 1);
                }
                bmp.Save(path, ImageFormat.Png);
            }
        }

        /// <summary>
        /// Clamps and stores the index before returning, so a stale index after the app list
        /// changes corrects itself; returns null only when there are no apps.
        /// </summary>
        private ComputerApp GetSelectedApp() { if (_apps.Count == 0) return null; _selectedApp = Clamp(_selectedApp, 0, _apps.Count - 1); return _apps[_selectedApp]; }
        private string GetAppGlyph(string id)
        {
            if (id == "Career") return "C"; if (id == "Court") return "J"; if (id == "Email") return "@"; if (id == "Messages") return "M"; if (id == "Contacts") return "P"; if (id == "Dispatch") return "D"; if (id == "OfficerTracker") return "O";
            if (id == "Evidence") return "E"; if (id == "Jail") return "L"; if (id == "Reports") return "R"; if (id == "Records") return "F"; if (id == "Warrants") return "W"; if (id == "Browser") return "B"; if (id == "Settings") return "S"; if (id == "UpdateCenter") return "U";
            return "?";
        }
        /// <summary>
        /// Returns "Default" for a null or empty list and wraps any index, so stale config values
        /// never throw.
        /// </summary>
        private string GetAssetLabel(List<string> list, int index) { if (list == null || list.Count == 0) return "Default"; return list[Mod(index, list.Count)]; }
        /// <summary>
        /// The theme colour comes from keywords in the theme's lowercased name;
        /// "theme_default_green" contains green and gives 40,190,130.
        /// </summary>
        private void GetThemeColor(out int r, out int g, out int b) { string s = GetAssetLabel(_themes, _config.ThemeIndex).ToLowerInvariant(); GetNamedColor(s, out r, out g, out b, 20, 70, 130); }
        /// <summary>
        /// Tests keywords in a fixed order where the first match wins. "background_default_dark"
        /// gives 12,14,20, while "background_default_blue" matches no keyword and gets the fallback
        /// 14,32,60.
        /// </summary>
        private void GetWallpaperColor(out int r, out int g, out int b) { string s = GetAssetLabel(_backgrounds, _config.BackgroundIndex).ToLowerInvariant(); if (s.Contains("black") || s.Contains("dark") || s.Contains("terminal")) { r = 12; g = 14; b = 20; } else if (s.Contains("green") || s.Contains("emerald")) { r = 12; g = 48; b = 34; } else if (s.Contains("gold") || s.Contains("brass") || s.Contains("tan")) { r = 70; g = 50; b = 20; } else if (s.Contains("red") || s.Contains("tactical")) { r = 65; g = 18; b = 24; } else if (s.Contains("purple") || s.Contains("royal")) { r = 45; g = 28; b = 70; } else if (s.Contains("cyan") || s.Contains("ice") || s.Contains("snow")) { r = 20; g = 70; b = 90; } else if (s.Contains("gray") || s.Contains("slate") || s.Contains("steel")) { r = 40; g = 45; b = 52; } else if (s.Contains("desert") || s.Contains("sheriff") || s.Contains("sandy")) { r = 85; g = 58; b = 28; } else if (s.Contains("navy") || s.Contains("trooper") || s.Contains("state")) { r = 12; g = 28; b = 62; } else if (s.Contains("fire")) { r = 80; g = 18; b = 16; } else if (s.Contains("ems")) { r = 55; g = 105; b = 160; } else if (s.Contains("fib")) { r = 10; g = 12; b = 18; } else if (s.Contains("noose")) { r = 34; g = 38; b = 48; } else if (s.Contains("oak")) { r = 70; g = 35; b = 12; } else { r = 14; g = 32; b = 60; } }
        private void GetAccentColor(out int r, out int g, out int b) { string s = GetAssetLabel(_accents, _config.AccentIndex).ToLowerInvariant(); GetNamedColor(s, out r, out g, out b, 40, 130, 220); }
        /// <summary>
        /// Tests keyword groups in order and stops at the first match, so a name containing both
        /// red and blue is red; with no match the caller's fallback colour is used.
        /// </summary>
        private void GetNamedColor(string name, out int r, out int g, out int b, int fallbackR, int fallbackG, int fallbackB) { if (name.Contains("red") || name.Contains("crimson") || name.Contains("fire") || name.Contains("blood")) { r = 220; g = 60; b = 70; } else if (name.Contains("navy") || name.Contains("trooper") || name.Contains("state")) { r = 35; g = 90; b = 190; } else if (name.Contains("desert") || name.Contains("sheriff") || name.Contains("sandy")) { r = 215; g = 155; b = 75; } else if (name.Contains("green") || name.Contains("emerald") || name.Contains("matrix")) { r = 40; g = 190; b = 130; } else if (name.Contains("gold") || name.Contains("amber") || name.Contains("brass")) { r = 215; g = 170; b = 55; } else if (name.Contains("orange") || name.Contains("copper")) { r = 230; g = 120; b = 45; } else if (name.Contains("purple") || name.Contains("lavender") || name.Contains("royal")) { r = 165; g = 90; b = 225; } else if (name.Contains("cyan") || name.Contains("sky") || name.Contains("ice")) { r = 70; g = 210; b = 235; } else if (name.Contains("lime")) { r = 170; g = 230; b = 60; } else if (name.Contains("rose")) { r = 235; g = 90; b = 135; } else if (name.Contains("ems")) { r = 80; g = 160; b = 235; } else if (name.Contains("fib")) { r = 95; g = 100; b = 112; } else if (name.Contains("noose")) { r = 145; g = 155; b = 170; } else if (name.Contains("oak")) { r = 185; g = 105; b = 45; } else if (name.Contains("white")) { r = 235; g = 235; b = 235; } else if (name.Contains("steel") || name.Contains("gray") || name.Contains("slate")) { r = 125; g = 135; b = 150; } else if (name.Contains("black") || name.Contains("midnight") || name.Contains("blackout")) { r = 40; g = 45; b = 60; } else if (name.Contains("blue") || name.Contains("ocean") || name.Contains("state")) { r = 40; g = 130; b = 220; } else { r = fallbackR; g = fallbackG; b = fallbackB; } }
        /// <summary>
        /// Only counts while no pause is running; Tick has already lowered the counter earlier in
        /// the same call.
        /// </summary>
        private bool Pressed(Keys key) { return Game.IsKeyDown(key) && _debounce == 0; }
        private bool EnterPressed() { return (Game.IsKeyDown(Keys.Enter) || Game.IsKeyDown(Keys.Return)) && _debounce == 0; }
        /// <summary>
        /// Either the configured back key or Backspace counts. There is no debounce check here,
        /// because HandleInput already returns while the pause runs.
        /// </summary>
        private bool BackPressed() { return Game.IsKeyDown(ParseKey(_settings.Keybinds.MenuBack, Keys.Back)) || Game.IsKeyDown(Keys.Back); }
        /// <summary>
        /// Parses the key name case-insensitively; a null, empty or unknown name throws inside and
        /// returns the fallback.
        /// </summary>
        private Keys ParseKey(string value, Keys fallback) { try { return (Keys)Enum.Parse(typeof(Keys), value, true); } catch { return fallback; } }
        private void DrawRect(float x, float y, float w, float h, int r, int g, int b, int a) { NativeFunction.Natives.DRAW_RECT(x, y, w, h, r, g, b, a); }
        /// <summary>
        /// Sets font, scale, colour, wrap and outline before each string, because the native text
        /// settings apply to the next text draw only. The STRING label with a player-name component
        /// draws arbitrary text.
        /// </summary>
        private void DrawText(string text, float x, float y, float scale, int r, int g, int b, int a)
        {
            NativeFunction.Natives.SET_TEXT_FONT(GetFontId());
            NativeFunction.Natives.SET_TEXT_SCALE(scale, scale);
            NativeFunction.Natives.SET_TEXT_COLOUR(r, g, b, a);
            NativeFunction.Natives.SET_TEXT_WRAP(0f, 1f);
            NativeFunction.Natives.SET_TEXT_OUTLINE();
            NativeFunction.Natives.BEGIN_TEXT_COMMAND_DISPLAY_TEXT("STRING");
            NativeFunction.Natives.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME(text);
            NativeFunction.Natives.END_TEXT_COMMAND_DISPLAY_TEXT(x, y);
        }
        private string Safe(string value, string fallback) { return string.IsNullOrWhiteSpace(value) ? fallback : value; }
        private int Clamp(int value, int min, int max) { if (value < min) return min; if (value > max) return max; return value; }
        /// <summary>
        /// A true modulo that never goes negative: Mod(-1, 3) is 2 where -1 % 3 is -1. A count of 0
        /// or less returns 0.
        /// </summary>
        private int Mod(int value, int count) { if (count <= 0) return 0; int r = value % count; return r < 0 ? r + count : r; }
        /// <summary>
        /// Logs when either the computer's own debug flag or the framework's general debug mode is
        /// on.
        /// </summary>
        private void LogDebug(string message) { if (_config.EnableDebugLogging || (_settings != null && _settings.General.DebugMode)) LogAlways("[COMPUTER] " + message); }
        /// <summary>
        /// Writes nothing without a logger, and any logging error is swallowed so it cannot stop
        /// the computer.
        /// </summary>
        private void LogAlways(string message) { try { if (_log != null) _log.Info(message); } catch { } }

        /// <summary>
        /// One desktop app: Id is the key used in every id comparison, Name is shown on screen, and
        /// the version strings are compared through System.Version.
        /// </summary>
        private sealed class ComputerApp
        {
            public string Id;
            public string Name;
            public string InstalledVersion = "1.0.0";
            public string LatestVersion = "1.0.0";
            public string UpdateNotes = "Current.";
        }

        /// <summary>
        /// In-memory computer.ini values; the field defaults match the generated file, so a key
        /// missing from the file behaves as if it held its default.
        /// </summary>
        private sealed class ComputerConfig
        {
            public bool PauseGameWhenOpen = true;
            public bool DimGameBackground = true;
            public bool EnableDebugLogging = false;
            public bool VehicleOnly = true;

            public bool SyncRealWorldClock = true;
            public bool Use24HourClock = false;
            public bool ShowFullDate = true;

            public int BackgroundIndex = 0;
            public int ThemeIndex = 0;
            public int AccentIndex = 0;
            public int TitleIndex = 0;
            public int FontIndex = 0;
            public int DateFormatIndex = 0;
        }

        /// <summary>
        /// Hidden draws nothing and ignores everything except the open key; Desktop shows the icon
        /// grid; App shows the app at _selectedApp.
        /// </summary>
        private enum ComputerState { Hidden, Desktop, App }
    }
}
