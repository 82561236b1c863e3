/*
 * Keeps the four record sets in memory, loads and saves them as XML files, and offers
 * find-or-create helpers for officers and civilians plus officer stat counters. Changes set a
 * dirty flag through MarkDirty, and SaveIfDirty writes everything only when it is set, so code
 * that edits the public sets directly must call MarkDirty itself. LoadAll must run first: it
 * replaces the empty sets made at construction, seeds the PLAYER and AI officers and cells 1 to 3,
 * and writes all four files back.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BCJusticeFramework.Core;
using BCJusticeFramework.Models;

namespace BCJusticeFramework.Services
{
    public sealed class DatabaseService
    {
        private readonly BCJFPaths _paths;
        private readonly BCJFLogger _log;
        /// <summary>
        /// Set by MarkDirty and cleared only by SaveAll.
        /// </summary>
        private bool _dirty;

        public CivilianDatabase Civilians = new CivilianDatabase();
        public OfficerDatabase Officers = new OfficerDatabase();
        public CourtDatabase Court = new CourtDatabase();
        public JailDatabase Jail = new JailDatabase();

        public DatabaseService(BCJFPaths paths, BCJFLogger log)
        {
            _paths = paths;
            _log = log;
        }

        /// <summary>
        /// A missing or unreadable file yields an empty set, and the defaults are then added and
        /// written straight back; an unreadable file is first copied aside, so its records are not
        /// lost.
        /// </summary>
        public void LoadAll()
        {
            Civilians = Load<CivilianDatabase>(_paths.CiviliansDb) ?? new CivilianDatabase();
            Officers = Load<OfficerDatabase>(_paths.OfficersDb) ?? new OfficerDatabase();
            Court = Load<CourtDatabase>(_paths.CourtDb) ?? new CourtDatabase();
            Jail = Load<JailDatabase>(_paths.JailDb) ?? new JailDatabase();

            EnsureDefaultOfficer();
            EnsureAIOfficer();
            EnsureDefaultCells();
            // Persists the seeded officers and cells at once and clears the dirty flag those seeds
            // set.
            SaveAll();
            _log.Info(string.Format("Database loaded. Civilians={0}, Officers={1}, CourtCases={2}, Cells={3}", Civilians.Civilians.Count, Officers.Officers.Count, Court.Cases.Count, Jail.Cells.Count));
        }

        public void MarkDirty()
        {
            _dirty = true;
        }

        public void SaveIfDirty()
        {
            if (_dirty)
            {
                SaveAll();
            }
        }

        /// <summary>
        /// Each Save logs and absorbs its own errors, so the flag is cleared whether or not every
        /// file was written.
        /// </summary>
        public void SaveAll()
        {
            Save(_paths.CiviliansDb, Civilians);
            Save(_paths.OfficersDb, Officers);
            Save(_paths.CourtDb, Court);
            Save(_paths.JailDb, Jail);
            _dirty = false;
        }

        public OfficerProfile PlayerOfficer
        {
            get
            {
                // Falls back to the first officer when none has id PLAYER, and is null only when
                // the list is empty, as before LoadAll.
                return Officers.Officers.FirstOrDefault(o => o.Id == "PLAYER") ?? Officers.Officers.FirstOrDefault();
            }
        }

        public OfficerProfile GetOrCreateOfficer(string officerId)
        {
            // A blank id is treated as the player, so stats from calls without an officer id land
            // on the PLAYER profile.
            if (string.IsNullOrWhiteSpace(officerId))
            {
                officerId = "PLAYER";
            }

            OfficerProfile existing = Officers.Officers.FirstOrDefault(o => o.Id == officerId);
            if (existing != null)
            {
                return existing;
            }

            OfficerProfile created;
            // "AI" gets a fixed profile; any other unknown id gets a placeholder whose callsign
            // and title are the id itself. Lookup is exact and case-sensitive, so "ai" would
            // create a second profile.
            if (officerId == "AI")
            {
                created = new OfficerProfile { Id = "AI", FirstName = "AI", LastName = "Unit", Rank = "Officer", Department = "LSPD", Division = "Patrol", Callsign = "AI-UNIT", PreferredTitle = "AI Officer" };
            }
            else
            {
                created = new OfficerProfile { Id = officerId, FirstName = "Unknown", LastName = "Officer", Rank = "Officer", Department = "LSPD", Division = "Patrol", Callsign = officerId, PreferredTitle = officerId };
            }

            Officers.Officers.Add(created);
            MarkDirty();
            return created;
        }

        public CivilianProfile CreateRandomCivilian()
        {
            return GetOrCreateCivilian(NameGenerator.First(), NameGenerator.Last());
        }

        public CivilianProfile GetOrCreateCivilian(string first, string last)
        {
            // "Unknown" and "Citizen" are treated like blanks and replaced with a generated name.
            if (string.IsNullOrWhiteSpace(first) || first == "Unknown")
            {
                first = NameGenerator.First();
            }

            if (string.IsNullOrWhiteSpace(last) || last == "Citizen")
            {
                last = NameGenerator.Last();
            }

            // Matching is by exact first and last name, not by id, so two people with the same
            // name share one profile, and a generated name that already exists returns that
            // profile.
            CivilianProfile found = Civilians.Civilians.FirstOrDefault(profile => profile.FirstName == first && profile.LastName == last);
            if (found != null)
            {
                return found;
            }

            // Format "N" gives a 32-digit hex GUID string without dashes.
            CivilianProfile created = new CivilianProfile
            {
                Id = Guid.NewGuid().ToString("N"),
                FirstName = first,
                LastName = last,
                Age = RandomUtil.Next(18, 75),
                Address = AddressGenerator.RandomAddress()
            };
            LicenseGenerator.FillDefaultLicenses(created);
            Civilians.Civilians.Add(created);
            MarkDirty();
            return created;
        }

        public CivilianProfile GetById(string id)
        {
            // Returns null for an unknown or null id.
            return Civilians.Civilians.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Only appends and marks dirty; there is no id or duplicate check.
        /// </summary>
        public void AddCourtCase(CourtCase courtCase)
        {
            Court.Cases.Add(courtCase);
            MarkDirty();
        }

        /// <summary>
        /// Adds the given counts to the officer, creating the profile first if needed;
        /// CCWSubmissionService passes 1 or 0 for arrests and cases.
        /// </summary>
        public void IncrementOfficerStats(string officerId, int citations, int warnings, int arrests, int cases)
        {
            OfficerProfile officer = GetOrCreateOfficer(officerId);
            officer.CitationsIssued += citations;
            officer.WarningsIssued += warnings;
            officer.ArrestsMade += arrests;
            officer.CasesSubmitted += cases;
            MarkDirty();
        }

        /// <summary>
        /// Same pattern as IncrementOfficerStats for activity counters; EvidenceService adds one
        /// evidence item per call.
        /// </summary>
        public void IncrementOfficerActivity(string officerId, int trafficStops, int prisonersBooked, int evidenceCollected)
        {
            OfficerProfile officer = GetOrCreateOfficer(officerId);
            officer.TrafficStopsCompleted += trafficStops;
            officer.PrisonersBooked += prisonersBooked;
            officer.EvidenceCollected += evidenceCollected;
            MarkDirty();
        }

        public CellRecord GetCell(int cellNumber)
        {
            // Reseeding here restores a removed cell before the lookup; since EnsureDefaultCells
            // always marks dirty, every lookup leaves a save pending.
            EnsureDefaultCells();
            return Jail.Cells.FirstOrDefault(c => c.CellNumber == cellNumber);
        }

        private void EnsureDefaultCells()
        {
            // Seeds cell numbers 1 to 3 only where missing, leaving existing cells and any extra
            // numbers untouched.
            for (int i = 1; i <= 3; i++)
            {
                if (!Jail.Cells.Any(c => c.CellNumber == i))
                {
                    Jail.Cells.Add(new CellRecord { CellNumber = i, Locked = true });
                }
            }

            // Runs whether or not a cell was added.
            MarkDirty();
        }

        private void EnsureDefaultOfficer()
        {
            // Skips seeding when a PLAYER profile exists, so edits to that profile survive
            // reloads.
            if (Officers.Officers.Any(o => o.Id == "PLAYER"))
            {
                return;
            }

            Officers.Officers.Add(new OfficerProfile { Id = "PLAYER", FirstName = "Jerome", LastName = "Miles", Rank = "Sergeant", Department = "LSPD", Division = "Patrol", Callsign = "1-LINCOLN-18", PreferredTitle = "Sergeant Miles", XP = 1100 });
            MarkDirty();
        }

        private void EnsureAIOfficer()
        {
            // Creates the AI profile through GetOrCreateOfficer, which leaves an existing one as
            // it is.
            GetOrCreateOfficer("AI");
        }

        /// <summary>
        /// Returns null for a missing file or any read or parse error, which callers replace with
        /// an empty set. A file that fails is kept as a ".bak" copy beside it before SaveAll
        /// rewrites it.
        /// </summary>
        private T Load<T>(string path) where T : class
        {
            try
            {
                if (!File.Exists(path))
                {
                    return null;
                }

                using (FileStream fs = File.OpenRead(path))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(T));
                    return ser.Deserialize(fs) as T;
                }
            }
            catch (Exception ex)
            {
                _log.Warn("DB load failed " + path + ": " + ex.Message);
                try
                {
                    // Overwrites any earlier .bak, so only the latest failed copy is kept.
                    File.Copy(path, path + ".bak", true);
                }
                catch (Exception copyEx)
                {
                    _log.Warn("DB backup failed " + path + ": " + copyEx.Message);
                }

                return null;
            }
        }

        private void Save<T>(string path, T data)
        {
            try
            {
                // Writes the whole set each time, replacing the file's previous contents.
                using (FileStream fs = File.Create(path))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(T));
                    ser.Serialize(fs, data);
                }
            }
            catch (Exception ex)
            {
                _log.Warn("DB save failed " + path + ": " + ex.Message);
            }
        }
    }
}
