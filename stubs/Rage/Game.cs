// Stand-in for the game and its plug-in hook (namespaces Rage and Rage.Native). The real ones are a
// commercial game and its hook program, which cannot be had here, so they are not rebuilt: this
// holds only the members the plug-in calls, plus what the host needs to drive a frame (PressKey,
// RunFrame, the LocalPlayer setter, seating a ped). What the game would show is printed to
// standard output.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Rage.Native;

namespace Rage
{
    public static class Game
    {
        private static readonly HashSet<Keys> KeysDown = new HashSet<Keys>();
        private static bool _paused;
        private static string _shownHelp;
        private static string _frameHelp;

        public static Player LocalPlayer { get; set; }

        public static bool IsPaused
        {
            get { return _paused; }
            set
            {
                if (value != _paused) Print(value ? "[game] paused" : "[game] resumed");
                _paused = value;
            }
        }

        public static void LogTrivial(string text) { Print("[log] " + text); }
        public static void DisplaySubtitle(string text, int duration) { Print("[subtitle] " + Plain(text)); }
        public static void DisplayNotification(string text) { Print("[notification] " + Plain(text)); }

        /// <summary>
        /// Help text is redrawn every frame by its caller and the frame shows the last one set; it
        /// is printed only when it changes or comes back after a frame without it.
        /// </summary>
        public static void DisplayHelp(string text) { _frameHelp = text; }

        public static bool IsKeyDown(Keys key) { return KeysDown.Contains(key); }

        /// <summary>
        /// Host: the key reads as down for the next frame only.
        /// </summary>
        public static void PressKey(Keys key) { KeysDown.Add(key); }

        /// <summary>
        /// Host: one game frame. Every fiber runs until it yields, then the frame's text is shown
        /// and the keys are released.
        /// </summary>
        public static void RunFrame()
        {
            GameFiber.ResumeAll();
            NativeFunction.EndFrame();
            if (_frameHelp != null && _frameHelp != _shownHelp) Print("[help] " + Plain(_frameHelp));
            _shownHelp = _frameHelp;
            _frameHelp = null;
            KeysDown.Clear();
        }

        internal static void Print(string line) { Console.WriteLine(line); }

        private static string Plain(string text) { return Regex.Replace(text, "~[a-z]~", ""); }
    }

    public sealed class Player
    {
        public Ped Character { get; set; }
    }
}
