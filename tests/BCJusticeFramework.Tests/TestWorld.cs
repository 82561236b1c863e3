using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BCJusticeFramework.Core;
using BCJusticeFramework.Integration;
using BCJusticeFramework.Models;
using LSPD_First_Response.Mod.API;
using Rage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BCJusticeFramework.Tests
{
    /// <summary>
    /// A fresh working folder and player for one test; the plug-in writes under the working folder.
    /// What the game shows is captured in Screen. The core runs as BCJFPlugin joins it, one Tick
    /// and one game frame at a time.
    /// </summary>
    public sealed class TestWorld : IDisposable
    {
        private readonly string _oldDirectory = Directory.GetCurrentDirectory();
        private readonly TextWriter _oldOut = Console.Out;
        private readonly StringWriter _screen = new StringWriter();

        public TestWorld()
        {
            Folder = Path.Combine(Path.GetTempPath(), "bcjf-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Directory.SetCurrentDirectory(Folder);
            Console.SetOut(_screen);
            Player = new Ped("mp_m_freemode_01", new Vector3(0f, 0f, 0f), 0f);
            Game.LocalPlayer = new Player { Character = Player };
        }

        public string Folder { get; private set; }
        public Ped Player { get; private set; }
        public BCJFPlugin Core { get; private set; }
        public string Screen { get { return _screen.ToString(); } }

        public string Root(params string[] parts) { return Path.Combine(Folder, "Plugins", "LSPDFR", "BCJusticeFramework", Path.Combine(parts)); }

        /// <summary>
        /// Writes the file under the plug-in's folder before the core starts.
        /// </summary>
        public void Write(string text, params string[] parts)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Root(parts)));
            File.WriteAllText(Root(parts), text);
        }

        /// <summary>
        /// Starts the core, with these INI lines if given, and runs out its startup grace.
        /// </summary>
        public BCJFPlugin StartCore(params string[] iniLines)
        {
            if (iniLines.Length > 0) Write(string.Join("\n", iniLines), "Config", "BCJusticeFramework.ini");
            Core = new BCJFPlugin();
            Core.Start();
            Ticks(180);
            return Core;
        }

        public void Ticks(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Core.Tick();
                Game.RunFrame();
            }
        }

        /// <summary>
        /// Presses each key for one tick, then lets every debounce run out.
        /// </summary>
        public void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Game.PressKey(key);
                Ticks(41);
            }
        }

        /// <summary>
        /// Opens the F9 main menu and selects its item at this index.
        /// </summary>
        public void MainMenu(int index)
        {
            Press(Keys.F9);
            for (int i = 0; i < index; i++) Press(Keys.Down);
            Press(Keys.Return);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++) Game.RunFrame();
        }

        /// <summary>
        /// Runs game frames, without core ticks, until the text is on screen or five seconds pass.
        /// </summary>
        public void FramesUntil(string text)
        {
            for (int i = 0; i < 250 && !Screen.Contains(text); i++)
            {
                Game.RunFrame();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// True when the radio took this message (the radio logs each one).
        /// </summary>
        public bool Said(string message) { return Screen.Contains("RADIO: " + message); }

        public int Count(string text) { return Screen.Split(new[] { text }, StringSplitOptions.None).Length - 1; }

        public OfficerProfile PlayerOfficer { get { return Core.Database.GetOrCreateOfficer("PLAYER"); } }

        /// <summary>
        /// A car with a seated driver, ahead of the player, pulled over.
        /// </summary>
        public Ped PullOver(string model = "a_m_y_business_01")
        {
            Vehicle car = new Vehicle("asea", Player.Position + new Vector3(0f, 8f, 0f), 0f);
            Ped driver = new Ped(model, car.Position, 0f) { CurrentVehicle = car };
            Functions.SetPullover(driver);
            return driver;
        }

        /// <summary>
        /// Takes all three mugshots of the active prisoner at the mugshot marker.
        /// </summary>
        public void TakeMugshots()
        {
            Player.Position = new Vector3(BCJFJailLocations.MugshotMarkerX, BCJFJailLocations.MugshotMarkerY, BCJFJailLocations.MugshotMarkerZ);
            Press(Keys.Y, Keys.Y, Keys.Y, Keys.Y);
        }

        public void Dispose()
        {
            if (Core != null) Core.Stop();
            Functions.SetPullover(null);
            foreach (Ped ped in World.GetAllPeds()) ped.Delete();
            foreach (Vehicle vehicle in World.GetAllVehicles()) vehicle.Delete();
            Game.IsPaused = false;
            Console.SetOut(_oldOut);
            Directory.SetCurrentDirectory(_oldDirectory);
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Records every BCJFApi event raised while it lives, as "Name:detail".
    /// </summary>
    public sealed class ApiEvents : IDisposable
    {
        public readonly List<string> Raised = new List<string>();
        private readonly Action<CivilianProfile> _stopStarted, _stopEnded;
        private readonly Action<CivilianProfile, CitationRecord> _citation;
        private readonly Action<CivilianProfile, WarningRecord> _warning;
        private readonly Action<CivilianProfile, ArrestRecord> _arrest;
        private readonly Action<CivilianProfile, EvidenceRecord> _collected, _processed;
        private readonly Action<CourtCase> _created, _finalized;
        private readonly Action<CivilianProfile, PrisonerCustodyRecord> _booked;
        private readonly Action<CivilianProfile, PrisonTransferRecord> _transferred;
        private readonly Action<OfficerProfile, string> _career;
        private readonly Action<OfficerProfile, string, string> _promoted;

        public ApiEvents()
        {
            BCJFApi.TrafficStopStarted += _stopStarted = c => Raised.Add("TrafficStopStarted:" + c.Id);
            BCJFApi.TrafficStopEnded += _stopEnded = c => Raised.Add("TrafficStopEnded:" + c.Id);
            BCJFApi.CitationSubmitted += _citation = (c, r) => Raised.Add("CitationSubmitted:" + r.Name);
            BCJFApi.WarningSubmitted += _warning = (c, r) => Raised.Add("WarningSubmitted:" + r.Name);
            BCJFApi.ArrestReportSubmitted += _arrest = (c, r) => Raised.Add("ArrestReportSubmitted:" + r.Charges.Count);
            BCJFApi.EvidenceCollected += _collected = (c, r) => Raised.Add("EvidenceCollected:" + r.Type);
            BCJFApi.EvidenceProcessed += _processed = (c, r) => Raised.Add("EvidenceProcessed:" + r.Type);
            BCJFApi.CourtCaseCreated += _created = c => Raised.Add("CourtCaseCreated:" + c.Status);
            BCJFApi.CourtCaseFinalized += _finalized = c => Raised.Add("CourtCaseFinalized:" + c.Verdict);
            BCJFApi.PrisonerBooked += _booked = (c, r) => Raised.Add("PrisonerBooked:" + r.HoldingCell);
            BCJFApi.PrisonerTransferred += _transferred = (c, r) => Raised.Add("PrisonerTransferred:" + c.Id);
            BCJFApi.CareerUpdated += _career = (o, reason) => Raised.Add("CareerUpdated:" + reason);
            BCJFApi.OfficerPromoted += _promoted = (o, from, to) => Raised.Add("OfficerPromoted:" + from + ">" + to);
        }

        public void Dispose()
        {
            BCJFApi.TrafficStopStarted -= _stopStarted;
            BCJFApi.TrafficStopEnded -= _stopEnded;
            BCJFApi.CitationSubmitted -= _citation;
            BCJFApi.WarningSubmitted -= _warning;
            BCJFApi.ArrestReportSubmitted -= _arrest;
            BCJFApi.EvidenceCollected -= _collected;
            BCJFApi.EvidenceProcessed -= _processed;
            BCJFApi.CourtCaseCreated -= _created;
            BCJFApi.CourtCaseFinalized -= _finalized;
            BCJFApi.PrisonerBooked -= _booked;
            BCJFApi.PrisonerTransferred -= _transferred;
            BCJFApi.CareerUpdated -= _career;
            BCJFApi.OfficerPromoted -= _promoted;
        }
    }
}
