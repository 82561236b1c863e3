/*
 * Gives a civilian one randomized record for every license type, with expiration dates spread from
 * 365 days ago to 1199 days ahead.
 */
using BCJusticeFramework.Models;
using System;

namespace BCJusticeFramework {
    public static class LicenseGenerator {
        static string[] Types = { "Driver License", "CDL License", "Motorcycle License", "Boating License", "Fishing License", "Hunting License", "Weapon Permit", "Concealed Carry Permit", "Business License", "Pilot License" };
        static string[] Bad = { "Expired", "Suspended", "Revoked", "Never Issued" };

        public static void FillDefaultLicenses(CivilianProfile c) {
            foreach (var t in Types) {
                var exp = DateTime.Now.AddDays(RandomUtil.Next(-365, 1200));
                var st = exp < DateTime.Now ? "Expired" : "Valid";
                // Status first follows the date, then an 8 percent roll replaces it with a bad
                // status, so a future-dated license can still read Suspended.
                if (RandomUtil.Chance(8)) st = RandomUtil.Pick(Bad);
                c.Licenses.Add(new LicenseRecord { Type = t, Status = st, IssueDate = DateTime.Now.AddDays(-RandomUtil.Next(300, 3000)), ExpirationDate = exp });
            }
        }
    }
}
