// Stand-in for the police mod's API (namespace LSPD_First_Response.Mod.API). The mod is the
// program that loads this plug-in and is not rebuilt: this holds only the members the plug-in
// calls, answering from state that the host's commands set (SetPullover, SetPedArrested).
using System.Collections.Generic;
using Rage;

namespace LSPD_First_Response.Mod.API
{
    public abstract class Plugin
    {
        public abstract void Initialize();
        public abstract void Finally();
    }

    public sealed class LHandle
    {
        internal LHandle(Ped suspect) { Suspect = suspect; }

        internal Ped Suspect { get; private set; }
    }

    public static class Functions
    {
        private static readonly HashSet<Ped> Arrested = new HashSet<Ped>();
        private static LHandle _pullover;

        public static bool IsPlayerPerformingPullover() { return _pullover != null; }
        public static LHandle GetCurrentPullover() { return _pullover; }
        public static Ped GetPulloverSuspect(LHandle pullover) { return pullover == null ? null : pullover.Suspect; }
        public static bool IsPedArrested(Ped ped) { return Arrested.Contains(ped); }

        /// <summary>
        /// Host: starts a pullover of the suspect, or with null ends it.
        /// </summary>
        public static void SetPullover(Ped suspect) { _pullover = suspect == null ? null : new LHandle(suspect); }

        /// <summary>
        /// Host: the ped is under arrest from now on.
        /// </summary>
        public static void SetPedArrested(Ped ped) { Arrested.Add(ped); }
    }
}
