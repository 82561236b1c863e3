/*
 * Checks DatabaseService: the records made at startup, a full save and load into a second
 * instance, recovery from an unreadable file, and the rules of its lookups. Records are changed
 * through the running core's database and written with SaveAll. They are then read by a new
 * DatabaseService built on the same paths and logger, so every checked value has passed through
 * the files.
 */
using System;
using System.IO;
using System.Linq;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;
using Xunit;

namespace BCJusticeFramework.Tests
{
    public class RecordTests
    {
        [Fact]
        public void RecordsAreSavedAndLoadedBack()
        {
            using (TestWorld world = new TestWorld())
            {
                // Startup gives two officers, PLAYER and AI, and three cells, all of them locked.
                var db = world.StartCore().Database;
                Assert.Equal(new[] { "PLAYER", "AI" }, db.Officers.Officers.Select(o => o.Id));
                Assert.Equal("Sergeant Miles", db.PlayerOfficer.DisplayName);
                Assert.Equal(new[] { 1, 2, 3 }, db.Jail.Cells.Select(c => c.CellNumber));
                Assert.All(db.Jail.Cells, c => Assert.True(c.Locked));

                // One entry in each kind of record, so the load below covers every part of the
                // saved files.
                CivilianProfile civ = db.GetOrCreateCivilian("Ana", "Stone");
                civ.Citations.Add(new CitationRecord { Name = "Speeding", Fine = 150 });
                civ.Evidence.Add(new EvidenceRecord { Type = "Frisk", Processed = true, CourtReady = true });
                db.AddCourtCase(new CourtCase { Id = "case1", CivilianId = civ.Id, Status = "Scheduled", ArrestReport = new ArrestRecord() });
                db.PlayerOfficer.XP = 250;
                db.PlayerOfficer.CareerLog.Add(new CareerLogRecord { Type = "Promotion" });
                db.GetCell(2).Occupied = true;
                db.GetCell(2).CivilianId = civ.Id;
                db.Jail.Custody.Add(new PrisonerCustodyRecord { CivilianId = civ.Id, HoldingCell = 2 });
                db.Jail.Transfers.Add(new PrisonTransferRecord { CivilianIds = { civ.Id } });
                db.Officers.Units.Add(new OfficerUnitRecord { Callsign = "1-ADAM-12" });
                db.SaveAll();

                // A separate instance, so nothing read back can come from memory.
                DatabaseService loaded = new DatabaseService(world.Core.Paths, world.Core.Logger);
                loaded.LoadAll();

                CivilianProfile back = loaded.GetById(civ.Id);
                Assert.Equal("Ana Stone", back.FullName);
                // A new profile comes with ten licenses, and all ten come back from the file.
                Assert.Equal(10, back.Licenses.Count);
                Assert.Equal(150, back.Citations.Single().Fine);
                Assert.True(back.Evidence.Single().CourtReady);
                Assert.Equal("case1", loaded.Court.Cases.Single().Id);
                Assert.Equal(2, loaded.Officers.Officers.Count);
                Assert.Equal(250, loaded.PlayerOfficer.XP);
                Assert.Equal("Promotion", loaded.PlayerOfficer.CareerLog.Single().Type);
                Assert.Equal("1-ADAM-12", loaded.Officers.Units.Single().Callsign);
                Assert.Equal(3, loaded.Jail.Cells.Count);
                CellRecord cell = loaded.GetCell(2);
                Assert.True(cell.Occupied);
                Assert.Equal(civ.Id, cell.CivilianId);
                // Left null, so the computer counts the occupied cell as one prisoner.
                Assert.Null(cell.CivilianIds);
                Assert.Equal(2, loaded.Jail.Custody.Single().HoldingCell);
                Assert.Equal(civ.Id, loaded.Jail.Transfers.Single().CivilianIds.Single());
            }
        }

        [Fact]
        public void UnreadableFileIsReplacedAndLookupsFollowTheirRules()
        {
            using (TestWorld world = new TestWorld())
            {
                // Cut-off XML that cannot be parsed, next to an officer file that holds only the
                // player.
                world.Write("<CourtDatabase><Cases>", "Data", "CourtCases.xml");
                world.Write("<OfficerDatabase><Officers><OfficerProfile><Id>PLAYER</Id><LastName>Kent</LastName></OfficerProfile></Officers></OfficerDatabase>", "Data", "OfficerProfiles.xml");
                var db = world.StartCore().Database;

                // The bad file is reported and loaded as empty. It is then written out fresh, with
                // its old text kept as CourtCases.xml.bak.
                Assert.Contains("DB load failed", world.Screen);
                Assert.Empty(db.Court.Cases);
                Assert.Contains("<CourtDatabase", File.ReadAllText(world.Root("Data", "CourtCases.xml")));
                Assert.Equal("<CourtDatabase><Cases>", File.ReadAllText(world.Root("Data", "CourtCases.xml.bak")));
                // The player's saved name is kept while the missing AI officer is added, making
                // two.
                Assert.Equal("Kent", db.PlayerOfficer.LastName);
                Assert.Equal(2, db.Officers.Officers.Count);

                CivilianProfile civ = db.GetOrCreateCivilian("John", "Smith");
                // The same name gives back the same instance, but Unknown Citizen is given a
                // made-up name.
                Assert.Same(civ, db.GetOrCreateCivilian("John", "Smith"));
                CivilianProfile unknown = db.GetOrCreateCivilian("Unknown", "Citizen");
                Assert.NotEqual("Unknown", unknown.FirstName);
                Assert.NotEqual("Citizen", unknown.LastName);

                // A blank id yields the player officer, and a new callsign adds a third officer.
                Assert.Same(db.PlayerOfficer, db.GetOrCreateOfficer(" "));
                Assert.Equal("X-1", db.GetOrCreateOfficer("X-1").Callsign);
                Assert.Equal(3, db.Officers.Officers.Count);

                // With cell 2 gone from the list, GetCell(2) still yields a locked cell, while 4,
                // beyond the three cells, gives null.
                db.Jail.Cells.RemoveAll(c => c.CellNumber == 2);
                Assert.True(db.GetCell(2).Locked);
                Assert.Null(db.GetCell(4));
            }
        }
    }
}
