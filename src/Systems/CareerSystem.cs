/*
 * Loads department rank ladders and division lists from ranks.xml, writing the embedded default
 * file first if none exists, and uses them to keep officer profiles at a rank that matches their
 * XP. EnsureRankCatalog builds the catalog once per instance, and every public entry point calls
 * it before reading. If loading yields no department, the catalog is rebuilt from the embedded
 * XML. Award adds XP and performance points, records the change, and calls CheckPromotion, which
 * moves the officer to the highest rank their XP reaches and announces it. Department lookups
 * repair an invalid division in place and mark the database dirty so the correction is saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BCJusticeFramework.Core;
using BCJusticeFramework.Integration;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;

namespace BCJusticeFramework.Systems
{
    public sealed class CareerSystem
    {
        private readonly BCJFSettings _settings;
        private readonly BCJFLogger _log;
        private readonly DatabaseService _db;
        private readonly RadioSystem _radio;
        /// <summary>
        /// Null until EnsureRankCatalog runs. After that it holds at least one department, and
        /// every department has at least one rank sorted by ascending XP, so indexing [0] is always
        /// valid.
        /// </summary>
        private List<DepartmentRankCatalog> _rankCatalog;
        /// <summary>
        /// Set to true before loading starts, so a failed or partial load is not retried by this
        /// instance. Edits to ranks.xml take effect only in a new CareerSystem.
        /// </summary>
        private bool _rankCatalogLoaded;

        /// <summary>
        /// Written to disk when ranks.xml is absent, and parsed again by BuildFallbackRanks when
        /// the file yields no usable department. The loader sorts ranks by xp, so the xp values,
        /// not the element order, set each ladder.
        /// </summary>
        private static readonly string DefaultRanksXml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<BCJFRanks>
  <Notes>
    Each department has its own rank ladder and its own division list.
    Ranks MUST stay in order from the lowest rank to the highest rank.
    The last rank in a department is treated as the highest rank.
    You may add more departments, divisions, and ranks.
    Rank xp=""0"" means the starting rank for that department.
    XP, Performance Points, reports, arrests, court, evidence, and jail systems still work the same no matter what department or division the player uses.
  </Notes>

  <Department id=""LSPD"" name=""Los Santos Police Department"">
    <Divisions>
      <Division name=""Patrol"" />
      <Division name=""Traffic Enforcement"" />
      <Division name=""Gang Unit"" />
      <Division name=""Detective Bureau"" />
      <Division name=""K9 Unit"" />
      <Division name=""Air Support"" />
      <Division name=""SWAT"" />
      <Division name=""Training Division"" />
      <Division name=""Internal Affairs"" />
      <Division name=""Command Staff"" />
    </Divisions>
    <Ranks>
      <Rank name=""Police Cadet"" xp=""0"" />
      <Rank name=""Probationary Police Officer"" xp=""100"" />
      <Rank name=""Police Officer I"" xp=""250"" />
      <Rank name=""Police Officer II"" xp=""450"" />
      <Rank name=""Police Officer III"" xp=""700"" />
      <Rank name=""Senior Police Officer"" xp=""1000"" />
      <Rank name=""Corporal"" xp=""1350"" />
      <Rank name=""Sergeant I"" xp=""1750"" />
      <Rank name=""Sergeant II"" xp=""2200"" />
      <Rank name=""Watch Commander Sergeant"" xp=""2700"" />
      <Rank name=""Lieutenant I"" xp=""3300"" />
      <Rank name=""Lieutenant II"" xp=""4000"" />
      <Rank name=""Captain I"" xp=""4800"" />
      <Rank name=""Captain II"" xp=""5700"" />
      <Rank name=""Commander"" xp=""6700"" />
      <Rank name=""Deputy Chief"" xp=""7900"" />
      <Rank name=""Assistant Chief"" xp=""9300"" />
      <Rank name=""Chief of Police"" xp=""11000"" />
    </Ranks>
  </Department>

  <Department id=""BCSO"" name=""Blaine County Sheriff's Office"">
    <Divisions>
      <Division name=""Patrol"" />
      <Division name=""Sandy Shores Station"" />
      <Division name=""Paleto Bay Station"" />
      <Division name=""Traffic Unit"" />
      <Division name=""Warrant Service"" />
      <Division name=""Court Services"" />
      <Division name=""K9 Unit"" />
      <Division name=""Search and Rescue"" />
      <Division name=""Detectives"" />
      <Division name=""Command Staff"" />
    </Divisions>
    <Ranks>
      <Rank name=""Deputy Recruit"" xp=""0"" />
      <Rank name=""Probationary Deputy"" xp=""100"" />
      <Rank name=""Deputy Sheriff I"" xp=""250"" />
      <Rank name=""Deputy Sheriff II"" xp=""500"" />
      <Rank name=""Senior Deputy Sheriff"" xp=""850"" />
      <Rank name=""Master Deputy"" xp=""1250"" />
      <Rank name=""Corporal Deputy"" xp=""1700"" />
      <Rank name=""Sergeant"" xp=""2200"" />
      <Rank name=""Staff Sergeant"" xp=""2800"" />
      <Rank name=""Lieutenant"" xp=""3500"" />
      <Rank name=""Captain"" xp=""4350"" />
      <Rank name=""Major"" xp=""5350"" />
      <Rank name=""Undersheriff"" xp=""6500"" />
      <Rank name=""Sheriff"" xp=""7900"" />
    </Ranks>
  </Department>

  <Department id=""SAHP"" name=""San Andreas Highway Patrol"">
    <Divisions>
      <Division name=""Highway Patrol"" />
      <Division name=""Motor Unit"" />
      <Division name=""Commercial Vehicle Enforcement"" />
      <Division name=""DUI Enforcement"" />
      <Division name=""Accident Investigation"" />
      <Division name=""Air Support"" />
      <Division name=""Statewide Response"" />
      <Division name=""Training Division"" />
      <Division name=""Command Staff"" />
    </Divisions>
    <Ranks>
      <Rank name=""Trooper Cadet"" xp=""0"" />
      <Rank name=""Probationary Trooper"" xp=""125"" />
      <Rank name=""Trooper"" xp=""300"" />
      <Rank name=""Trooper First Class"" xp=""600"" />
      <Rank name=""Senior Trooper"" xp=""1000"" />
      <Rank name=""Master Trooper"" xp=""1500"" />
      <Rank name=""Corporal"" xp=""2100"" />
      <Rank name=""Sergeant"" xp=""2800"" />
      <Rank name=""Lieutenant"" xp=""3600"" />
      <Rank name=""Captain"" xp=""4550"" />
      <Rank name=""Major"" xp=""5650"" />
      <Rank name=""Lieutenant Colonel"" xp=""7000"" />
      <Rank name=""Colonel"" xp=""8600"" />
      <Rank name=""Commissioner"" xp=""10500"" />
    </Ranks>
  </Department>

  <Department id=""SAPR"" name=""San Andreas Park Rangers"">
    <Divisions>
      <Division name=""Park Patrol"" />
      <Division name=""Wildlife Enforcement"" />
      <Division name=""Search and Rescue"" />
      <Division name=""Marine Patrol"" />
      <Division name=""Mountain Response"" />
      <Division name=""K9 Unit"" />
      <Division name=""Ranger Investigations"" />
      <Division name=""Command Staff"" />
    </Divisions>
    <Ranks>
      <Rank name=""Ranger Trainee"" xp=""0"" />
      <Rank name=""Probationary Ranger"" xp=""125"" />
      <Rank name=""Park Ranger I"" xp=""300"" />
      <Rank name=""Park Ranger II"" xp=""600"" />
      <Rank name=""Senior Park Ranger"" xp=""1000"" />
      <Rank name=""Lead Ranger"" xp=""1500"" />
      <Rank name=""Ranger Supervisor"" xp=""2150"" />
      <Rank name=""Ranger Sergeant"" xp=""2900"" />
      <Rank name=""Ranger Lieutenant"" xp=""3800"" />
      <Rank name=""Ranger Captain"" xp=""4850"" />
      <Rank name=""Chief Ranger"" xp=""6100"" />
    </Ranks>
  </Department>

  <Department id=""FIB"" name=""Federal Investigation Bureau"">
    <Divisions>
      <Division name=""Field Operations"" />
      <Division name=""Criminal Investigations"" />
      <Division name=""Counter Terrorism"" />
      <Division name=""Organized Crime"" />
      <Division name=""Cyber Crimes"" />
      <Division name=""Evidence Analysis"" />
      <Division name=""Special Response Team"" />
      <Division name=""Command Staff"" />
    </Divisions>
    <Ranks>
      <Rank name=""Agent Trainee"" xp=""0"" />
      <Rank name=""Junior Agent"" xp=""250"" />
      <Rank name=""Special Agent"" xp=""600"" />
      <Rank name=""Senior Special Agent"" xp=""1100"" />
      <Rank name=""Supervisory Special Agent"" xp=""1800"" />
      <Rank name=""Assistant Special Agent in Charge"" xp=""2700"" />
      <Rank name=""Special Agent in Charge"" xp=""3800"" />
      <Rank name=""Deputy Director"" xp=""5300"" />
      <Rank name=""Director"" xp=""7200"" />
    </Ranks>
  </Department>

  <Department id=""NOOSE"" name=""National Office of Security Enforcement"">
    <Divisions>
      <Division name=""Tactical Response"" />
      <Division name=""Homeland Security"" />
      <Division name=""Special Operations"" />
      <Division name=""Air Tactical"" />
      <Division name=""Explosive Ordnance"" />
      <Division name=""Protective Detail"" />
      <Division name=""Command Staff"" />
    </Divisions>
    <Ranks>
      <Rank name=""NOOSE Recruit"" xp=""0"" />
      <Rank name=""NOOSE Officer"" xp=""300"" />
      <Rank name=""Senior NOOSE Officer"" xp=""750"" />
      <Rank name=""Team Leader"" xp=""1300"" />
      <Rank name=""Tactical Sergeant"" xp=""2000"" />
      <Rank name=""Tactical Lieutenant"" xp=""2900"" />
      <Rank name=""Tactical Captain"" xp=""4000"" />
      <Rank name=""Deputy Commander"" xp=""5400"" />
      <Rank name=""Commander"" xp=""7000"" />
    </Ranks>
  </Department>

  <Department id=""LSFD"" name=""Los Santos Fire Department"">
    <Divisions>
      <Division name=""Fire Suppression"" />
      <Division name=""Rescue Squad"" />
      <Division name=""HazMat"" />
      <Division name=""Fire Prevention"" />
      <Division name=""Arson Investigation"" />
      <Division name=""Training Division"" />
      <Division name=""Command Staff"" />
    </Divisions>
    <Ranks>
      <Rank name=""Fire Cadet"" xp=""0"" />
      <Rank name=""Probationary Firefighter"" xp=""150"" />
      <Rank name=""Firefighter I"" xp=""350"" />
      <Rank name=""Firefighter II"" xp=""700"" />
      <Rank name=""Engineer"" xp=""1150"" />
      <Rank name=""Lieutenant"" xp=""1750"" />
      <Rank name=""Captain"" xp=""2500"" />
      <Rank name=""Battalion Chief"" xp=""3500"" />
      <Rank name=""Deputy Fire Chief"" xp=""4800"" />
      <Rank name=""Fire Chief"" xp=""6500"" />
    </Ranks>
  </Department>

  <Department id=""EMS"" name=""San Andreas Emergency Medical Services"">
    <Divisions>
      <Division name=""Ambulance Operations"" />
      <Division name=""Rapid Response"" />
      <Division name=""Medical Command"" />
      <Division name=""Air Ambulance"" />
      <Division name=""Training Division"" />
      <Division name=""Command Staff"" />
    </Divisions>
    <Ranks>
      <Rank name=""EMT Trainee"" xp=""0"" />
      <Rank name=""EMT"" xp=""150"" />
      <Rank name=""Advanced EMT"" xp=""400"" />
      <Rank name=""Paramedic"" xp=""800"" />
      <Rank name=""Senior Paramedic"" xp=""1350"" />
      <Rank name=""Field Training Officer"" xp=""2050"" />
      <Rank name=""EMS Lieutenant"" xp=""2900"" />
      <Rank name=""EMS Captain"" xp=""3900"" />
      <Rank name=""EMS Battalion Chief"" xp=""5200"" />
      <Rank name=""EMS Chief"" xp=""6800"" />
    </Ranks>
  </Department>

  <Department id=""DOT"" name=""San Andreas Department of Transportation"">
    <Divisions>
      <Division name=""Roadside Assistance"" />
      <Division name=""Traffic Control"" />
      <Division name=""Tow Operations"" />
      <Division name=""Road Maintenance"" />
      <Division name=""Incident Response"" />
      <Division name=""Command Staff"" />
    </Divisions>
    <Ranks>
      <Rank name=""DOT Trainee"" xp=""0"" />
      <Rank name=""Roadside Technician"" xp=""150"" />
      <Rank name=""Traffic Control Officer"" xp=""400"" />
      <Rank name=""Senior Technician"" xp=""850"" />
      <Rank name=""Tow Supervisor"" xp=""1400"" />
      <Rank name=""Incident Response Supervisor"" xp=""2200"" />
      <Rank name=""DOT Manager"" xp=""3300"" />
      <Rank name=""DOT Director"" xp=""5000"" />
    </Ranks>
  </Department>
</BCJFRanks>
";

        /// <summary>
        /// One rung of a ladder. XP is the minimum total XP at which GetRankForXp selects this
        /// rank.
        /// </summary>
        private sealed class RankDefinition
        {
            public string Name;
            public int XP;
        }

        /// <summary>
        /// One department. FindDepartment matches either Id or Name, ignoring case. When loaded
        /// from the file, Divisions gets Patrol if the XML lists no division.
        /// </summary>
        private sealed class DepartmentRankCatalog
        {
            public string Id;
            public string Name;
            public List<string> Divisions = new List<string>();
            public List<RankDefinition> Ranks = new List<RankDefinition>();
        }

        /// <summary>
        /// Only stores the dependencies. The catalog is loaded on first use, so construction does
        /// no file I/O.
        /// </summary>
        public CareerSystem(BCJFSettings settings, BCJFLogger log, DatabaseService db, RadioSystem radio)
        {
            _settings = settings;
            _log = log;
            _db = db;
            _radio = radio;
        }

        /// <summary>
        /// Every call runs EnsurePlayerCareer again. The catalog stays cached, but the player
        /// profile is re-checked, so changes to Department, Division or Rank are corrected on the
        /// next tick.
        /// </summary>
        public void Tick()
        {
            if (!_settings.Systems.EnableCareerSystem) return;
            EnsureRankCatalog();
            EnsurePlayerCareer();
        }

        /// <summary>
        /// Fetches or creates the officer with id PLAYER and fills missing or invalid career
        /// fields. The defaults set here do not call MarkDirty; only the legacy reset and the
        /// division repair inside GetDepartmentForOfficer do.
        /// </summary>
        public OfficerProfile EnsurePlayerCareer()
        {
            EnsureRankCatalog();
            var officer = _db.GetOrCreateOfficer("PLAYER");

            if (string.IsNullOrWhiteSpace(officer.Department)) officer.Department = "LSPD";
            if (string.IsNullOrWhiteSpace(officer.Division)) officer.Division = "Patrol";

            // This lookup may also rewrite officer.Division. For example, an SAHP officer
            // defaulted to Patrol gets Highway Patrol, because SAHP lists no Patrol division.
            var department = GetDepartmentForOfficer(officer);
            // Catalog departments always hold ranks after loading, so ranks[0] is the lowest rung,
            // with XP 0 in the default ladders.
            var ranks = department.Ranks;

            // Keeps compatibility with earlier defaults: an untouched profile starts at the department's first rank.
            if (officer.Id == "PLAYER" && officer.Rank == "Sergeant" && officer.XP == 1100 && (officer.CareerLog == null || officer.CareerLog.Count == 0))
            {
                officer.Rank = ranks[0].Name;
                officer.XP = 0;
                officer.PreferredTitle = officer.Rank + " " + officer.LastName;
                _db.MarkDirty();
            }

            if (string.IsNullOrWhiteSpace(officer.Rank)) officer.Rank = ranks[0].Name;
            // A rank that isn't on this department's ladder, for example after a department
            // change, is replaced by the rank the current XP earns. An officer with 1350 XP moved
            // from LSPD Corporal to FIB becomes Senior Special Agent (1100 ≤ 1350 < 1800).
            // PreferredTitle is not updated here when it is already set.
            if (!ranks.Any(x => Same(x.Name, officer.Rank))) officer.Rank = GetRankForXp(officer).Name;
            if (string.IsNullOrWhiteSpace(officer.PreferredTitle)) officer.PreferredTitle = officer.Rank + " " + officer.LastName;
            // Zero counts as unset, so an officer whose points reach exactly 0 is set back to 100
            // the next time this runs.
            if (officer.PerformancePoints == 0) officer.PerformancePoints = 100;
            return officer;
        }

        /// <summary>
        /// The steps run in this order: add the points, log the record, check for promotion, then
        /// MarkDirty. That way one save includes any rank change, and the API event sees the final
        /// rank. XP and points change only when their settings are enabled, but the log record
        /// always stores the amounts as passed.
        /// </summary>
        public void Award(string officerId, string reason, int xp, int performance)
        {
            if (!_settings.Systems.EnableCareerSystem) return;
            EnsureRankCatalog();
            var o = _db.GetOrCreateOfficer(officerId);
            if (string.IsNullOrWhiteSpace(o.Department)) o.Department = "LSPD";
            if (string.IsNullOrWhiteSpace(o.Division)) o.Division = "Patrol";
            // Negative xp lowers the total, and CheckPromotion then sets whatever rank the new
            // total earns, which can be a lower one.
            if (_settings.Career.EnableXP) o.XP += xp;
            if (_settings.Career.EnablePerformance) o.PerformancePoints += performance;
            o.CareerLog.Add(new CareerLogRecord { Type = "Career Update", Description = reason, XPChange = xp, PerformanceChange = performance });
            CheckPromotion(o);
            _db.MarkDirty();
            BCJFApi.RaiseCareerUpdated(o, reason);
            if (_settings.Logging.LogCareer || _settings.General.DebugMode) _log.Info("[CAREER] " + o.DisplayName + " | " + reason + " | XP " + xp + " | Points " + performance);
        }

        public void Penalize(string officerId, string reason, int performancePenalty)
        {
            // Calls Award with zero XP. performancePenalty is added exactly as given, so the
            // caller decides its sign.
            Award(officerId, reason, 0, performancePenalty);
        }

        /// <summary>
        /// Returns the name of the rank above the current one, for example LSPD Corporal gives
        /// Sergeant I. At the top rank it returns the current name. For a rank not on the ladder it
        /// returns the lowest rank.
        /// </summary>
        public string GetNextRankName(OfficerProfile officer)
        {
            EnsureRankCatalog();
            var ranks = GetRanksForOfficer(officer);
            int index = GetRankIndex(officer, ranks);
            if (index < 0) return ranks[0].Name;
            if (index >= ranks.Count - 1) return ranks[index].Name;
            return ranks[index + 1].Name;
        }

        /// <summary>
        /// Follows the same rules as GetNextRankName but returns the XP threshold. For example,
        /// LSPD Police Officer II gives 700, and Chief of Police gives its own 11000.
        /// </summary>
        public int GetNextRankXp(OfficerProfile officer)
        {
            EnsureRankCatalog();
            var ranks = GetRanksForOfficer(officer);
            int index = GetRankIndex(officer, ranks);
            if (index < 0) return ranks[0].XP;
            if (index >= ranks.Count - 1) return ranks[index].XP;
            return ranks[index + 1].XP;
        }

        public string GetDepartmentDisplayName(OfficerProfile officer)
        {
            EnsureRankCatalog();
            return GetDepartmentForOfficer(officer).Name;
        }

        /// <summary>
        /// An unknown or blank name falls back to the first catalog entry, not to LSPD as
        /// GetFallbackDepartment does. It returns a new list, so callers can change it without
        /// touching the catalog.
        /// </summary>
        public List<string> GetDivisionsForDepartment(string departmentIdOrName)
        {
            EnsureRankCatalog();
            var dept = FindDepartment(departmentIdOrName);
            if (dept == null) dept = _rankCatalog[0];
            return dept.Divisions.ToList();
        }

        /// <summary>
        /// Returns with no change when the rank earned by XP already matches the current rank. It
        /// does not call MarkDirty; Award does that afterwards.
        /// </summary>
        private void CheckPromotion(OfficerProfile o)
        {
            if (!_settings.Career.EnablePromotions) return;
            EnsureRankCatalog();
            var target = GetRankForXp(o);
            // The comparison ignores case, so a stored "sergeant" counts as already holding
            // Sergeant and keeps its casing.
            if (target == null || Same(o.Rank, target.Name)) return;

            string old = o.Rank;
            o.Rank = target.Name;
            o.PreferredTitle = target.Name + " " + o.LastName;
            // GetDepartmentDisplayName can rewrite o.Division through GetDepartmentForOfficer.
            // Because it is called before o.Division is read in this string, the record shows the
            // repaired division.
            o.CareerLog.Add(new CareerLogRecord { Type = "Promotion", Description = "Promoted from " + old + " to " + target.Name + " (" + GetDepartmentDisplayName(o) + " / " + o.Division + ")", XPChange = 0, PerformanceChange = 0 });
            _radio.Push("Career update: promoted to " + target.Name + ".");
            BCJFApi.RaiseOfficerPromoted(o, old, target.Name);
        }

        /// <summary>
        /// Walks the XP-sorted ladder and keeps the last rank whose threshold the officer meets,
        /// which is the highest rank earned. Starting at ranks[0] means XP below every threshold,
        /// such as a negative total, still gets the lowest rank. For example, SAHP with 2500 XP
        /// gives Corporal (2100 met, 2800 not).
        /// </summary>
        private RankDefinition GetRankForXp(OfficerProfile o)
        {
            var ranks = GetRanksForOfficer(o);
            RankDefinition result = ranks[0];
            foreach (var rank in ranks) if (o.XP >= rank.XP) result = rank;
            return result;
        }

        /// <summary>
        /// Searches the ladder in order, ignoring case. Returns -1 for null arguments or a rank not
        /// on the ladder, and callers treat -1 as below the first rung.
        /// </summary>
        private int GetRankIndex(OfficerProfile officer, List<RankDefinition> ranks)
        {
            if (officer == null || ranks == null) return -1;
            for (int i = 0; i < ranks.Count; i++)
            {
                if (Same(ranks[i].Name, officer.Rank)) return i;
            }
            return -1;
        }

        /// <summary>
        /// Uses the fallback department's ranks if the officer's department has none, so callers
        /// always get a ladder they can index.
        /// </summary>
        private List<RankDefinition> GetRanksForOfficer(OfficerProfile officer)
        {
            var dept = GetDepartmentForOfficer(officer);
            if (dept.Ranks.Count == 0) return GetFallbackDepartment().Ranks;
            return dept.Ranks;
        }

        /// <summary>
        /// Finds the department by Id or Name, using the fallback department when the name is
        /// unknown; officer.Department itself is not changed. A blank or unlisted division is
        /// replaced by the department's first division and the database is marked dirty. This means
        /// read-only callers can also change the profile.
        /// </summary>
        private DepartmentRankCatalog GetDepartmentForOfficer(OfficerProfile officer)
        {
            EnsureRankCatalog();
            if (officer == null) return GetFallbackDepartment();
            var dept = FindDepartment(officer.Department);
            if (dept == null) dept = GetFallbackDepartment();

            if (dept.Divisions.Count > 0 && (string.IsNullOrWhiteSpace(officer.Division) || !dept.Divisions.Any(x => Same(x, officer.Division))))
            {
                officer.Division = dept.Divisions[0];
                _db.MarkDirty();
            }

            return dept;
        }

        /// <summary>
        /// Blank input returns null. The first match in catalog order wins, so when two departments
        /// share an id, the earlier one is used.
        /// </summary>
        private DepartmentRankCatalog FindDepartment(string departmentIdOrName)
        {
            EnsureRankCatalog();
            if (string.IsNullOrWhiteSpace(departmentIdOrName)) return null;
            foreach (var dept in _rankCatalog)
            {
                if (Same(dept.Id, departmentIdOrName) || Same(dept.Name, departmentIdOrName)) return dept;
            }
            return null;
        }

        /// <summary>
        /// Prefers the department with id LSPD. If the loaded file has none, it uses the first
        /// department.
        /// </summary>
        private DepartmentRankCatalog GetFallbackDepartment()
        {
            EnsureRankCatalog();
            var lspd = _rankCatalog.FirstOrDefault(x => Same(x.Id, "LSPD"));
            if (lspd != null) return lspd;
            return _rankCatalog[0];
        }

        /// <summary>
        /// Creates the config directory, writes the default file if it is missing, and parses each
        /// Department. Only named divisions and ranks are kept, and departments with no rank are
        /// dropped. An exception from I/O or bad XML is logged, and any departments parsed before
        /// it are kept. The embedded XML is used only if nothing was parsed.
        /// </summary>
        private void EnsureRankCatalog()
        {
            if (_rankCatalogLoaded) return;
            _rankCatalogLoaded = true;
            _rankCatalog = new List<DepartmentRankCatalog>();

            string path = GetRanksXmlPath();
            try
            {
                // The path is relative, so it resolves against the process working directory.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                if (!File.Exists(path))
                {
                    File.WriteAllText(path, DefaultRanksXml);
                    if (_log != null) _log.Info("[CAREER] Generated ranks.xml default.");
                }

                XDocument doc = XDocument.Load(path);
                // Descendants finds Department elements at any depth under the root.
                foreach (var deptEl in doc.Descendants("Department"))
                {
                    var dept = new DepartmentRankCatalog
                    {
                        Id = ReadAttr(deptEl, "id", "LSPD"),
                        Name = ReadAttr(deptEl, "name", ReadAttr(deptEl, "id", "LSPD"))
                    };

                    var divisionsEl = deptEl.Element("Divisions");
                    if (divisionsEl != null)
                    {
                        foreach (var divEl in divisionsEl.Elements("Division"))
                        {
                            string name = ReadAttr(divEl, "name", "");
                            if (!string.IsNullOrWhiteSpace(name)) dept.Divisions.Add(name);
                        }
                    }

                    var ranksEl = deptEl.Element("Ranks");
                    if (ranksEl != null)
                    {
                        foreach (var rankEl in ranksEl.Elements("Rank"))
                        {
                            string name = ReadAttr(rankEl, "name", "");
                            // A missing or non-numeric xp reads as 0, which puts that rank level
                            // with the starting rank.
                            int xp = ReadIntAttr(rankEl, "xp", 0);
                            if (!string.IsNullOrWhiteSpace(name))
                            {
                                dept.Ranks.Add(new RankDefinition { Name = name, XP = xp });
                            }
                        }
                    }

                    // Sorts by XP, with name breaking ties. For example, Sergeant I (1750) listed
                    // before Corporal (1350) still ends up after it.
                    dept.Ranks = dept.Ranks.OrderBy(x => x.XP).ThenBy(x => x.Name).ToList();
                    if (dept.Divisions.Count == 0) dept.Divisions.Add("Patrol");
                    // A department with no named rank is dropped, so officers assigned to it fall
                    // back to the default department.
                    if (dept.Ranks.Count > 0) _rankCatalog.Add(dept);
                }
            }
            catch (Exception ex)
            {
                if (_log != null) _log.Warn("[CAREER] Failed to load ranks.xml. Using internal fallback. " + ex.Message);
            }

            // The embedded default is used only when nothing usable was loaded. A file with even
            // one valid department replaces every default.
            if (_rankCatalog.Count == 0) _rankCatalog = BuildFallbackRanks();
            foreach (var dept in _rankCatalog)
            {
                if (dept.Ranks.Count == 0)
                {
                    dept.Ranks.Add(new RankDefinition { Name = "Cadet", XP = 0 });
                }
                // OrderBy is stable, so file-loaded departments keep their name tie-break.
                // Embedded-fallback departments keep XML order on ties.
                dept.Ranks = dept.Ranks.OrderBy(x => x.XP).ToList();
            }
        }

        private string GetRanksXmlPath()
        {
            return Path.Combine("Plugins", "LSPDFR", "BCJusticeFramework", "Config", "ranks.xml");
        }

        private static string ReadAttr(XElement element, string name, string fallback)
        {
            var a = element.Attribute(name);
            return a == null ? fallback : a.Value;
        }

        private static int ReadIntAttr(XElement element, string name, int fallback)
        {
            var a = element.Attribute(name);
            int v;
            if (a == null || !int.TryParse(a.Value, out v)) return fallback;
            return v;
        }

        private static bool Same(string a, string b)
        {
            // Null is treated as an empty string, and the comparison is ordinal and ignores case.
            return string.Equals(a ?? "", b ?? "", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Parses the embedded XML directly. Unlike the file loader, it keeps unnamed ranks as
        /// Cadet, adds no Patrol division, keeps departments with no ranks, and leaves sorting to
        /// the final loop in EnsureRankCatalog.
        /// </summary>
        private List<DepartmentRankCatalog> BuildFallbackRanks()
        {
            var doc = XDocument.Parse(DefaultRanksXml);
            var list = new List<DepartmentRankCatalog>();
            foreach (var deptEl in doc.Descendants("Department"))
            {
                var dept = new DepartmentRankCatalog
                {
                    Id = ReadAttr(deptEl, "id", "LSPD"),
                    Name = ReadAttr(deptEl, "name", ReadAttr(deptEl, "id", "LSPD"))
                };

                var divisionsEl = deptEl.Element("Divisions");
                if (divisionsEl != null)
                {
                    foreach (var divEl in divisionsEl.Elements("Division"))
                    {
                        string name = ReadAttr(divEl, "name", "");
                        if (!string.IsNullOrWhiteSpace(name)) dept.Divisions.Add(name);
                    }
                }

                var ranksEl = deptEl.Element("Ranks");
                if (ranksEl != null)
                {
                    foreach (var rankEl in ranksEl.Elements("Rank"))
                    {
                        dept.Ranks.Add(new RankDefinition { Name = ReadAttr(rankEl, "name", "Cadet"), XP = ReadIntAttr(rankEl, "xp", 0) });
                    }
                }
                list.Add(dept);
            }
            return list;
        }
    }
}
