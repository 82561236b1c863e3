using System;
using System.IO;
using LSPD_First_Response.Mod.API;
using Rage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BCJusticeFramework.Tests
{
    /// <summary>
    /// A fresh working folder and player for one test; the plug-in writes under the working folder.
    /// Console output (what the game shows) is captured in Screen.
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
        public string Screen { get { return _screen.ToString(); } }

        public string Root(params string[] parts) { return Path.Combine(Folder, "Plugins", "LSPDFR", "BCJusticeFramework", Path.Combine(parts)); }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++) Game.RunFrame();
        }

        public void Dispose()
        {
            Functions.SetPullover(null);
            foreach (Ped ped in World.GetAllPeds()) ped.Delete();
            foreach (Vehicle vehicle in World.GetAllVehicles()) vehicle.Delete();
            Game.IsPaused = false;
            Console.SetOut(_oldOut);
            Directory.SetCurrentDirectory(_oldDirectory);
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
