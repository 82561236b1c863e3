// The host: a stand-in for the police mod's part in loading the plug-in (see ../LSPDFR). It loads
// the plug-in assembly, finds its Plugin subclass by reflection, calls Initialize, runs the game's
// frame loop at about 60 frames a second and calls Finally when it quits. Typed commands (standard
// input, one per line) drive the world; see README.md.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LSPD_First_Response.Mod.API;
using Rage;

namespace Host
{
    internal static class Program
    {
        private const int FrameMilliseconds = 16;
        // After each command the world runs this long before the next one, so its effect shows
        // and key debounces run out.
        private const double CommandSeconds = 0.5;

        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: mono Host.exe path/to/BCJusticeFramework.dll");
                return 2;
            }
            string dll = args[0];
            Type pluginType = Assembly.LoadFrom(dll).GetTypes().FirstOrDefault(t => typeof(Plugin).IsAssignableFrom(t) && !t.IsAbstract);
            if (pluginType == null)
            {
                Console.WriteLine("[host] no Plugin subclass in " + dll);
                return 1;
            }

            // The host builds the player ped at a fixed spot itself; in the game the player
            // character already exists and Game.LocalPlayer is not assigned by code.
            Game.LocalPlayer = new Player { Character = new Ped("mp_m_freemode_01", new Vector3(430f, -980f, 30.7f), 180f) };
            Plugin plugin = (Plugin)Activator.CreateInstance(pluginType);
            Console.WriteLine("[host] loading " + pluginType.FullName);
            plugin.Initialize();

            BlockingCollection<string> commands = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) commands.Add(line);
                commands.CompleteAdding();
            }) { IsBackground = true }.Start();

            DateTime busyUntil = DateTime.MinValue;
            while (true)
            {
                if (DateTime.UtcNow >= busyUntil)
                {
                    string command;
                    if (commands.TryTake(out command))
                    {
                        double seconds = Run(command.Trim());
                        if (seconds < 0) break;
                        busyUntil = DateTime.UtcNow.AddSeconds(seconds);
                    }
                    else if (commands.IsCompleted) break;
                }
                Game.RunFrame();
                Thread.Sleep(FrameMilliseconds);
            }

            Console.WriteLine("[host] quitting");
            plugin.Finally();
            return 0;
        }

        /// <summary>
        /// Runs one command and returns how long the world runs before the next, or -1 to quit.
        /// </summary>
        private static double Run(string command)
        {
            string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return 0;
            Ped player = Game.LocalPlayer.Character;
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "key":
                        // Keys are fed to the stubbed Game through PressKey, which RAGE does not
                        // offer; in the game, key state comes from the keyboard.
                        Game.PressKey((Keys)Enum.Parse(typeof(Keys), words[1], true));
                        break;
                    case "wait":
                        return Number(words[1]);
                    case "enter":
                        Vehicle vehicle = World.GetAllVehicles().Where(v => v.DistanceTo(player.Position) < 10f).OrderBy(v => v.DistanceTo(player.Position)).FirstOrDefault()
                            ?? new Vehicle("police", player.Position, player.Heading);
                        // Assigning CurrentVehicle puts the player straight into the car; in RAGE
                        // this property is read-only, and a ped is placed in a vehicle with calls
                        // such as WarpIntoVehicle.
                        player.CurrentVehicle = vehicle;
                        Console.WriteLine("[host] player is in " + vehicle);
                        break;
                    case "leave":
                        if (player.CurrentVehicle != null) player.Position = player.CurrentVehicle.Position + player.CurrentVehicle.RightVector * -1.5f;
                        player.CurrentVehicle = null;
                        Console.WriteLine("[host] player is on foot");
                        break;
                    case "goto":
                        Vector3 target = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
                        if (player.CurrentVehicle != null) player.CurrentVehicle.Position = target;
                        player.Position = target;
                        Console.WriteLine("[host] player at " + player.Position);
                        break;
                    case "pullover":
                        if (words.Length > 1 && words[1] == "end")
                        {
                            Functions.SetPullover(null);
                            Console.WriteLine("[host] pullover ended");
                            break;
                        }
                        Vehicle car = new Vehicle("asea", player.Position + player.ForwardVector * 8f, player.Heading);
                        Ped driver = new Ped(words.Length > 1 && words[1] == "female" ? "a_f_y_business_01" : "a_m_y_business_01", car.Position, player.Heading);
                        driver.CurrentVehicle = car;
                        Functions.SetPullover(driver);
                        Console.WriteLine("[host] pullover started on " + driver + " in " + car);
                        break;
                    case "arrest":
                        Ped suspect = Functions.GetPulloverSuspect(Functions.GetCurrentPullover())
                            ?? World.GetAllPeds().Where(p => p != player).OrderBy(p => p.DistanceTo(player.Position)).FirstOrDefault()
                            ?? new Ped("a_m_y_business_01", player.Position + player.ForwardVector * 2f, player.Heading + 180f);
                        Functions.SetPedArrested(suspect);
                        Console.WriteLine("[host] " + suspect + " is arrested");
                        break;
                    case "car":
                        Vehicle traffic = new Vehicle("asea", player.Position + player.RightVector * 6f, player.Heading);
                        traffic.Speed = Number(words[1]);
                        Console.WriteLine("[host] " + traffic + " moving at " + traffic.Speed);
                        break;
                    case "quit":
                        return -1;
                    default:
                        Console.WriteLine("[host] unknown command: " + command);
                        return 0;
                }
            }
            catch (Exception ex) when (ex is IndexOutOfRangeException || ex is FormatException || ex is ArgumentException)
            {
                Console.WriteLine("[host] cannot run '" + command + "': " + ex.Message);
                return 0;
            }
            return CommandSeconds;
        }

        private static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }
    }
}
