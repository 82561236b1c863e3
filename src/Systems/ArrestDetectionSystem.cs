/*
 * Watches the world for peds that the police mod reports as arrested, and turns each into a
 * civilian record. Each record is announced on the radio and given to the jail when one was
 * supplied. Tick checks every ped on each call and marks an arrested ped as processed, so it is
 * reported once. It maps that ped to a cached profile built from a random name that fits the ped's
 * sex. The name-based OnPedArrested overload reports arrests that have no ped. The last arrested
 * ped and civilian stay readable through the public properties.
 */
using System;
using System.Collections.Generic;
using Rage;
using LSPD_First_Response.Mod.API;
using BCJusticeFramework.Core;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;

namespace BCJusticeFramework.Systems
{
    public sealed class ArrestDetectionSystem
    {
        private readonly BCJFSettings _settings;
        private readonly BCJFLogger _log;
        private readonly DatabaseService _db;
        private readonly RadioSystem _radio;
        private readonly JailSystem _jail;
        /// <summary>
        /// Peds already reported; it is never cleared, so a ped is handled at most once for the
        /// life of this object.
        /// </summary>
        private readonly HashSet<Ped> _processedArrests = new HashSet<Ped>();
        /// <summary>
        /// Caches each ped's profile, so later lookups for the same ped give the same civilian.
        /// </summary>
        private readonly Dictionary<Ped, CivilianProfile> _pedProfiles = new Dictionary<Ped, CivilianProfile>();

        public CivilianProfile LastArrestedCivilian { get; private set; }
        public Ped LastArrestedPed { get; private set; }

        /// <summary>
        /// With no jail system, arrests are only announced and logged.
        /// </summary>
        public ArrestDetectionSystem(BCJFSettings settings, BCJFLogger log, DatabaseService db, RadioSystem radio)
            : this(settings, log, db, radio, null)
        {
        }

        public ArrestDetectionSystem(BCJFSettings settings, BCJFLogger log, DatabaseService db, RadioSystem radio, JailSystem jail)
        {
            _settings = settings;
            _log = log;
            _db = db;
            _radio = radio;
            _jail = jail;
        }

        public void Tick()
        {
            if (!_settings.Systems.EnableArrestReports) return;
            try
            {
                foreach (Ped ped in World.GetAllPeds())
                {
                    if (ped == null || !ped.Exists() || _processedArrests.Contains(ped)) continue;
                    if (Functions.IsPedArrested(ped))
                    {
                        _processedArrests.Add(ped);
                        // Set before OnPedArrested, so the jail receives this ped together with
                        // its profile.
                        LastArrestedPed = ped;
                        OnPedArrested(GetOrCreateProfileForPed(ped), false);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Warn("[ArrestDetectionSystem] " + ex.Message);
            }
        }

        private CivilianProfile GetOrCreateProfileForPed(Ped ped)
        {
            // A ped that no longer exists gets a fresh random civilian, which is not cached.
            if (ped == null || !ped.Exists()) return _db.CreateRandomCivilian();
            if (_pedProfiles.ContainsKey(ped)) return _pedProfiles[ped];

            // The first name follows the ped's sex and the last name is random; the civilian comes
            // from GetOrCreateCivilian with that pair.
            string first = ped.IsMale ? NameGenerator.MaleFirst() : NameGenerator.FemaleFirst();
            var civ = _db.GetOrCreateCivilian(first, NameGenerator.Last());
            _pedProfiles[ped] = civ;
            return civ;
        }

        public void OnPedArrested(CivilianProfile civ, bool aiOfficer)
        {
            // A null civilian is ignored, so the last-arrested state and the jail stay unchanged.
            if (civ == null) return;
            LastArrestedCivilian = civ;
            if (_jail != null) _jail.SetActivePrisoner(LastArrestedCivilian, LastArrestedPed);
            _radio.Push((aiOfficer ? "AI officer" : "Player") + " arrested " + LastArrestedCivilian.FullName + ". Booking prisoner is ready.");
            _log.Info("Arrest recorded for " + LastArrestedCivilian.FullName);
        }

        public void OnPedArrested(string first, string last, bool aiOfficer)
        {
            // A civilian known only by name has no ped, so the jail receives none.
            LastArrestedPed = null;
            OnPedArrested(_db.GetOrCreateCivilian(first, last), aiOfficer);
        }
    }
}
