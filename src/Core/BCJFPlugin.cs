/*
 * Owns every framework service and gameplay system, builds them once in Start and drives them from
 * repeated Tick calls. Start creates paths, logging, settings, catalogs and the database first,
 * then hands these shared objects to each system's constructor, so later systems receive ones
 * built earlier. After a startup grace period, Tick runs each system in a fixed order, each inside
 * its own exception guard, and counts ticks toward a periodic save of changed data. Stop performs
 * a full save and turns ticking off.
 */
using System;
using BCJusticeFramework.Services;
using BCJusticeFramework.Systems;
using BCJusticeFramework.UI;
using Rage;
using RAGENativeUI;

namespace BCJusticeFramework.Core
{
    public sealed class BCJFPlugin
    {
        /// <summary>
        /// All of these stay null until Start reaches them; IsRunning turns true only after every
        /// one has been built.
        /// </summary>
        public bool IsRunning { get; private set; }
        public BCJFPaths Paths { get; private set; }
        public BCJFSettings Settings { get; private set; }
        public BCJFLogger Logger { get; private set; }

        public XmlCatalogService Catalogs { get; private set; }
        public DatabaseService Database { get; private set; }
        public RadioSystem Radio { get; private set; }
        public DialogueSystem Dialogue { get; private set; }
        public TrafficStopSystem TrafficStops { get; private set; }
        public ArrestDetectionSystem ArrestDetection { get; private set; }
        public CourtSystem Court { get; private set; }
        public CareerSystem Career { get; private set; }
        public OfficerRegistrySystem OfficerRegistry { get; private set; }
        public PrisonerCustodySystem Custody { get; private set; }
        public PrisonTransferSystem PrisonTransfers { get; private set; }
        public EvidenceBoxSystem EvidenceBox { get; private set; }
        public JailSystem Jail { get; private set; }
        public MugshotSystem Mugshots { get; private set; }
        public BackupSystem Backup { get; private set; }
        public AISimulationSystem AISimulation { get; private set; }
        public AIAutomationSystem AIAutomation { get; private set; }
        public AITrafficStopWorldSystem AIWorldScenes { get; private set; }
        public CourtMenu CourtMenu { get; private set; }
        public BCJFMenuSystem MenuSystem { get; private set; }
        public OfficerComputerOverlay Computer { get; private set; }
        public Integration.ProviderManager Providers { get; private set; }

        /// <summary>
        /// Counts down once per Tick call that passes the enable and player checks, so the first
        /// 180 such calls do nothing else.
        /// </summary>
        private int _startupGraceTicks = 180;
        /// <summary>
        /// Number of ticks since the last auto-save fired; compared against the interval in the
        /// AutoSave step below.
        /// </summary>
        private int _saveTimer;

        /// <summary>
        /// Has no exception handling of its own: if any step throws, the systems after it stay null
        /// and IsRunning stays false, so Tick never touches them.
        /// </summary>
        public void Start()
        {
            Paths = new BCJFPaths();
            Paths.EnsureFolders();
            Logger = new BCJFLogger(Paths.LogFile);
            Logger.Info("Starting BC Justice Framework v0.0.0.");

            // Loaded before any system is constructed, since most constructors take this same
            // instance.
            Settings = BCJFSettings.LoadOrCreate(Paths.IniFile, Logger);
            DefaultFileGenerator.EnsureDefaultFiles(Paths, Logger);
            ApiGuideGenerator.Generate(Paths, Logger);

            Providers = new Integration.ProviderManager(Logger);
            Providers.Load();

            Catalogs = new XmlCatalogService(Paths, Logger);
            Catalogs.LoadAll();

            Database = new DatabaseService(Paths, Logger);
            Database.LoadAll();

            // Construction order matters because constructors receive systems built on earlier
            // lines: PrisonTransfers needs Career, Jail needs Mugshots and Custody, and
            // AISimulation needs Court, Jail, Backup, AIAutomation and AIWorldScenes. Moving a
            // line above one of its dependencies would pass null.
            Radio = new RadioSystem(Settings, Logger);
            Dialogue = new DialogueSystem(Settings, Logger, Catalogs);
            Court = new CourtSystem(Settings, Logger, Database, Radio);
            Career = new CareerSystem(Settings, Logger, Database, Radio);
            OfficerRegistry = new OfficerRegistrySystem(Settings, Logger, Database);
            Custody = new PrisonerCustodySystem(Settings, Logger, Database, Radio);
            PrisonTransfers = new PrisonTransferSystem(Settings, Logger, Database, Radio, Career);
            EvidenceBox = new EvidenceBoxSystem(Settings, Logger, Database, Radio);
            AIAutomation = new AIAutomationSystem(Database, Court, Radio, Catalogs);
            AIWorldScenes = new AITrafficStopWorldSystem(Settings, Logger, Database, Radio, AIAutomation);
            Mugshots = new MugshotSystem(Paths, Logger, Radio, Database);
            Jail = new JailSystem(Settings, Logger, Database, Radio, Mugshots, Custody);
            Backup = new BackupSystem(Settings, Logger, Radio);
            TrafficStops = new TrafficStopSystem(Settings, Logger, Database, Radio, Dialogue);
            ArrestDetection = new ArrestDetectionSystem(Settings, Logger, Database, Radio, Jail);
            AISimulation = new AISimulationSystem(Settings, Logger, Database, Radio, Court, Jail, Backup, AIAutomation, AIWorldScenes);
            CourtMenu = new CourtMenu(Settings, Database);
            MenuSystem = new BCJFMenuSystem(Settings, Database, Catalogs, Radio, Court, TrafficStops, EvidenceBox);
            Computer = new OfficerComputerOverlay(Settings, Database, Radio, Career, Logger, Paths);

            // Set only after every system exists, which is why Tick can call the system properties
            // without null checks.
            IsRunning = true;
            Radio.Push("BCJF online. Core systems loaded.");
            Logger.Info("BCJF loaded successfully.");
        }

        /// <summary>
        /// Does nothing until Start has completed, the master switch is on and the player character
        /// exists. Exceptions from the systems never escape this method.
        /// </summary>
        public void Tick()
        {
            if (!IsRunning || Settings == null || !Settings.General.EnableBCJF) return;
            if (!IsPlayerReady()) return;

            // Skip a short opening window after load before running the systems.
            if (_startupGraceTicks > 0)
            {
                _startupGraceTicks--;
                return;
            }

            // ArrestDetection runs before the jail sync, and the sync runs before Jail.Tick, so an
            // arrest seen in this tick reaches the jail in the same tick.
            SafeTick("Radio", () => Radio.Tick());
            SafeTick("TrafficStops", () => TrafficStops.Tick());
            SafeTick("ArrestDetection", () => ArrestDetection.Tick());
            // Runs on every tick while an arrested civilian is recorded, so Jail.SetActivePrisoner
            // is called repeatedly with the same values, not just once per arrest.
            SafeTick("JailActivePrisonerSync", () => { if (ArrestDetection.LastArrestedCivilian != null) Jail.SetActivePrisoner(ArrestDetection.LastArrestedCivilian, ArrestDetection.LastArrestedPed); });
            SafeTick("Court", () => Court.Tick());
            SafeTick("Jail", () => Jail.Tick());
            SafeTick("Backup", () => Backup.Tick());
            SafeTick("AISimulation", () => AISimulation.Tick());
            SafeTick("CourtMenu", () => CourtMenu.Tick());
            SafeTick("MenuSystem", () => MenuSystem.Tick());
            SafeTick("Career", () => Career.Tick());
            SafeTick("OfficerRegistry", () => OfficerRegistry.Tick());
            SafeTick("Custody", () => Custody.Tick());
            SafeTick("PrisonTransfers", () => PrisonTransfers.Tick());
            SafeTick("EvidenceBox", () => EvidenceBox.Tick());
            SafeTick("Computer", () => Computer.Tick());

            // Counts Tick calls, not seconds: the limit is the setting times 60, with the setting
            // raised to at least 5. With AutoSaveSeconds=30 the limit is 1800. The post-increment
            // compares the old value, so the save fires on the 1801st call and the counter
            // restarts at 0. A setting of 0 or less becomes 5, giving a limit of 300.
            SafeTick("AutoSave", () =>
            {
                if (_saveTimer++ >= Math.Max(5, Settings.General.AutoSaveSeconds) * 60)
                {
                    _saveTimer = 0;
                    Database.SaveIfDirty();
                }
            });
        }

        /// <summary>
        /// Any exception while reading the local player counts as not ready, so a failure just
        /// skips that tick.
        /// </summary>
        private bool IsPlayerReady()
        {
            try { return Game.LocalPlayer != null && Game.LocalPlayer.Character != null && Game.LocalPlayer.Character.Exists(); }
            catch { return false; }
        }

        /// <summary>
        /// Isolates one system: an exception is logged with systemName and then swallowed, so the
        /// remaining systems still tick. A failure while logging is swallowed as well.
        /// </summary>
        private void SafeTick(string systemName, Action action)
        {
            try { action?.Invoke(); }
            catch (Exception ex)
            {
                try { Logger?.Error(systemName + " Tick crashed: " + ex); }
                catch { }
            }
        }

        /// <summary>
        /// Saves everything through SaveAll rather than only changed data. The null-conditional
        /// calls let it run even when Start failed before Logger or Database was built.
        /// </summary>
        public void Stop()
        {
            Logger?.Info("Stopping BCJF and saving data.");
            Database?.SaveAll();
            IsRunning = false;
        }
    }
}
