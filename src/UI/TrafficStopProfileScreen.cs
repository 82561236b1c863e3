/*
 * Pauses the game and shows one notification summarizing a civilian: identity, up to five licenses
 * as "type: status", and record counts. A separate GameFiber unpauses the game after sleeping 3500
 * ms. Null profiles are ignored.
 */
using System.Linq;
using BCJusticeFramework.Models;
using Rage;

namespace BCJusticeFramework.UI
{
    public sealed class TrafficStopProfileScreen
    {
        public void Open(CivilianProfile civ)
        {
            if (civ == null) return;
            Game.IsPaused = true;
            string summary = string.Join(", ", civ.Licenses.Take(5).Select(l => l.Type + ": " + l.Status).ToArray());
            Game.DisplayNotification("~b~BCJF Profile~s~\n" + civ.FullName + " | Age " + civ.Age + "\n" + civ.Address + "\nLicenses: " + summary + "\nWarrants: " + civ.Warrants.Count + " | Citations: " + civ.Citations.Count + " | Warnings: " + civ.Warnings.Count + " | Arrests: " + civ.Arrests.Count + " | Evidence: " + civ.Evidence.Count);
            GameFiber.StartNew(delegate { GameFiber.Sleep(3500); Game.IsPaused = false; });
        }
    }
}
