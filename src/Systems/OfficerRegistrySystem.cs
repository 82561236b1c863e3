/*
 * Adds a fixed set of patrol units to the shared officer database and marks the player's officer
 * On Duty, both on a throttled Tick. Units are matched by callsign, so only missing ones are added
 * and existing records are never overwritten.
 */
using System;
using System.Linq;
using BCJusticeFramework.Core;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;

namespace BCJusticeFramework.Systems
{
    public sealed class OfficerRegistrySystem
    {
        private readonly BCJFSettings _settings;
        private readonly BCJFLogger _log;
        private readonly DatabaseService _db;
        /// <summary>
        /// Throttle counter. Values 0 through 119 return early, so the work runs on every 121st
        /// call, starting with the 121st.
        /// </summary>
        private int _tick;

        public OfficerRegistrySystem(BCJFSettings settings, BCJFLogger log, DatabaseService db)
        {
            _settings = settings;
            _log = log;
            _db = db;
        }

        public void Tick()
        {
            if (!_settings.Systems.EnableOfficerTracker) return;
            if (_tick++ < 120) return;
            _tick = 0;
            EnsureDefaultUnits();
            UpdatePlayerUnit();
        }

        public void EnsureDefaultUnits()
        {
            EnsureUnit("1-ADAM-12", "Officer", "Patrol", "Available");
            EnsureUnit("1-LINCOLN-21", "Senior Officer", "Traffic", "On Patrol");
            EnsureUnit("2-BOY-14", "Officer", "Patrol", "On Patrol");
            EnsureUnit("3-SAM-31", "Deputy", "County", "Available");
            EnsureUnit("5-HENRY-10", "Trooper", "Highway", "On Patrol");
        }

        private void EnsureUnit(string callsign, string rank, string division, string status)
        {
            // The callsign match is exact and case-sensitive. A removed unit is re-created with
            // new random names and a new Id.
            if (_db.Officers.Units.Any(x => x.Callsign == callsign)) return;
            _db.Officers.Units.Add(new OfficerUnitRecord { Id = Guid.NewGuid().ToString("N"), FirstName = NameGenerator.MaleFirst(), LastName = NameGenerator.Last(), Rank = rank, Department = "LSPD", Division = division, Callsign = callsign, TeamId = "CITY-PATROL", Status = status, LastKnownLocation = "Los Santos" });
            _db.MarkDirty();
        }

        private void UpdatePlayerUnit()
        {
            var p = _db.PlayerOfficer;
            if (p == null) return;
            // Sets the status and marks the database dirty on every run, even when the status is
            // already On Duty.
            p.Status = "On Duty";
            _db.MarkDirty();
        }
    }
}
