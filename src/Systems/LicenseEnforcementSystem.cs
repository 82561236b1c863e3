/*
 * Sets the status of a civilian's first Driver License from an action string: text containing
 * Suspended wins over Revoked, and any other action, or no such licence, changes nothing.
 */
using BCJusticeFramework.Models;
using System.Linq;

namespace BCJusticeFramework.Systems
{
    public static class LicenseEnforcementSystem
    {
        public static void ApplyLicenseAction(CivilianProfile civ, string action)
        {
            if (civ == null || string.IsNullOrWhiteSpace(action) || action == "None")
                return;

            var lic = civ.Licenses.FirstOrDefault(l => l.Type == "Driver License");
            if (lic == null)
                return;

            if (action.Contains("Suspended"))
                lic.Status = "Suspended";
            else if (action.Contains("Revoked"))
                lic.Status = "Revoked";
        }
    }
}
