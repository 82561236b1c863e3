/*
 * Covers the jail flow from arrest detection through mugshots to holding cells and custody
 * records. Arrest spawns a ped, marks it arrested through the LSPD_First_Response Functions API
 * and runs three ticks so detection can create its profile. TakeMugshots runs the three captures,
 * which must finish before a prisoner can be placed in a cell. Y at a cell door depends on
 * context: it toggles the lock with no eligible prisoner, books a photographed prisoner, and
 * releases the occupant of an occupied cell.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BCJusticeFramework.Core;
using BCJusticeFramework.Models;
using BCJusticeFramework.Systems;
using LSPD_First_Response.Mod.API;
using Rage;
using Xunit;

namespace BCJusticeFramework.Tests
{
    public class JailTests
    {
        /// <summary>
        /// The ped is placed two units from the origin; three ticks give the detection loop time to
        /// register the arrest before the caller checks it.
        /// </summary>
        private static Ped Arrest(TestWorld world, string model = "a_m_y_business_01")
        {
            Ped ped = new Ped(model, new Vector3(0f, 2f, 0f), 0f);
            Functions.SetPedArrested(ped);
            world.Ticks(3);
            return ped;
        }

        [Fact]
        public void ArrestedPedGetsOneProfileAndBecomesTheActivePrisoner()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore();
                Ped ped = Arrest(world, "a_f_y_business_01");

                CivilianProfile civ = core.Database.Civilians.Civilians.Single();
                Assert.Same(civ, core.ArrestDetection.LastArrestedCivilian);
                Assert.Same(ped, core.ArrestDetection.LastArrestedPed);
                // The radio line must appear exactly once, so the arrest is announced only once
                // across the three ticks.
                Assert.Equal(1, world.Count("RADIO: Player arrested " + civ.FullName + "."));
                world.Press(Keys.J);
                Assert.True(world.Said("Waypoint set to BCJF jail / booking area."));

                // Standing on the mugshot marker and ticking once is enough for the help prompt
                // naming the arrested civilian.
                world.Player.Position = new Vector3(BCJFJailLocations.MugshotMarkerX, BCJFJailLocations.MugshotMarkerY, BCJFJailLocations.MugshotMarkerZ);
                world.Ticks(1);
                Assert.Contains("[help] Press Y to begin/continue mugshot processing for " + civ.FullName + ".", world.Screen);
            }
        }

        [Fact]
        public void ThreePressesAtTheMarkerTakeFrontRightAndLeft()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore();
                Arrest(world);
                CivilianProfile civ = core.ArrestDetection.LastArrestedCivilian;
                world.TakeMugshots();

                foreach (string side in new[] { "Front", "Right", "Left" })
                    Assert.True(File.Exists(world.Root("Mugshots", civ.Id + "_" + side + ".png")), side);
                // The photo path points at the Left shot, the last of the three taken.
                Assert.EndsWith("_Left.png", civ.PhotoPath);
                Assert.Equal(MugshotState.Complete, core.Mugshots.State);
                Assert.Contains("[world] deleted Object", world.Screen);
            }
        }

        [Fact]
        public void LatestCivilianWithoutAPedIsStillPhotographed()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore();
                // No ped is arrested here; the most recently created civilian is photographed
                // instead.
                CivilianProfile civ = core.Database.CreateRandomCivilian();
                world.TakeMugshots();
                Assert.Equal(MugshotState.Complete, core.Mugshots.State);
                Assert.True(File.Exists(world.Root("Mugshots", civ.Id + "_Left.png")));
            }
        }

        [Fact]
        public void CaptureOutOfOrderIsIgnored()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore();
                // A separate MugshotSystem is built so captures can be called directly, without
                // the marker or key handling.
                MugshotSystem mugshots = new MugshotSystem(core.Paths, core.Logger, core.Radio, core.Database);
                CivilianProfile civ = core.Database.CreateRandomCivilian();
                mugshots.StartMugshot(civ);
                // Right and Left before Front are ignored: the state stays FrontReady and no file
                // is written.
                mugshots.TakeRight();
                mugshots.TakeLeft();
                Assert.Equal(MugshotState.FrontReady, mugshots.State);
                Assert.Empty(Directory.GetFiles(world.Root("Mugshots")));
                mugshots.TakeFront();
                Assert.Equal(MugshotState.FrontTaken, mugshots.State);
            }
        }

        [Fact]
        public void CellUnlocksLocksRefusesBooksAndReleases()
        {
            using (TestWorld world = new TestWorld())
            using (ApiEvents events = new ApiEvents())
            {
                var core = world.StartCore();
                CellRecord cell = core.Database.GetCell(1);
                Vector3 door = new Vector3(BCJFJailLocations.Cell1DoorX, BCJFJailLocations.Cell1DoorY, BCJFJailLocations.Cell1DoorZ);
                world.Player.Position = door;

                // With no prisoner present the first Y unlocks the cell, so it starts locked;
                // locking spawns a barrier prop and unlocking deletes it.
                world.Press(Keys.Y);
                Assert.False(cell.Locked);
                world.Press(Keys.Y);
                Assert.True(cell.Locked);
                Assert.Contains("prop_mp_barrier_02b at", world.Screen);
                world.Press(Keys.Y);
                Assert.False(cell.Locked);
                Assert.Contains("[world] deleted Object", world.Screen);

                Ped ped = Arrest(world);
                CivilianProfile civ = core.ArrestDetection.LastArrestedCivilian;
                // The arrested prisoner has no mugshots yet, so booking is refused and the cell
                // stays empty.
                world.Press(Keys.Y);
                Assert.True(world.Said("Complete mugshots before placing prisoner in a cell."));
                Assert.False(cell.Occupied);

                // Two court cases carry 10 and 3 jail days; the release date is expected about 10
                // days out, matching the longer sentence.
                civ.CourtCases.Add(new CourtCase { JailDays = 10 });
                civ.CourtCases.Add(new CourtCase { JailDays = 3 });
                world.TakeMugshots();
                world.Player.Position = door;
                world.Press(Keys.Y);
                Assert.True(cell.Occupied);
                Assert.True(cell.Locked);
                Assert.Equal(civ.Id, cell.CivilianId);
                Assert.InRange(cell.ReleaseEligible, DateTime.Now.AddDays(9.9), DateTime.Now.AddDays(10));
                // Booking moves the ped inside the cell.
                Assert.Equal(BCJFJailLocations.Cell1InsideX, ped.Position.X);
                Assert.Equal(1, world.PlayerOfficer.PrisonersBooked);
                PrisonerCustodyRecord custody = core.Database.Jail.Custody.Single();
                Assert.Equal(civ.Id, custody.CivilianId);
                Assert.Equal(1, custody.HoldingCell);
                Assert.Equal("In Holding", custody.Status);
                Assert.True(civ.InCustody);
                Assert.Equal("Cell 1", civ.HoldingCellText);
                Assert.Contains("PrisonerBooked:1", events.Raised);
                // Saving writes the custody record's holding cell to Data/JailCells.xml.
                core.Database.SaveAll();
                Assert.Contains("<HoldingCell>1</HoldingCell>", File.ReadAllText(world.Root("Data", "JailCells.xml")));

                world.Player.Position = new Vector3(BCJFJailLocations.Cell2DoorX, BCJFJailLocations.Cell2DoorY, BCJFJailLocations.Cell2DoorZ);
                // Two presses at cell 2 end with it locked and empty, and the booking count stays
                // at 1.
                world.Press(Keys.Y, Keys.Y);
                Assert.True(world.Said("Cell 2 locked."));
                Assert.False(core.Database.GetCell(2).Occupied);
                Assert.Equal(1, world.PlayerOfficer.PrisonersBooked);
                world.Player.Position = door;
                // Y at an occupied cell releases the prisoner and leaves the cell locked and
                // empty.
                world.Press(Keys.Y);
                Assert.False(cell.Occupied);
                Assert.Null(cell.CivilianId);
                Assert.True(cell.Locked);
                Assert.True(world.Said("Prisoner released from custody."));
            }
        }

        [Fact]
        public void CustodyBooksOncePerOpenRecordWithItsRiskLevel()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore();
                CivilianProfile charged = core.Database.CreateRandomCivilian();
                ArrestRecord arrest = new ArrestRecord();
                for (int i = 0; i < 3; i++) arrest.Charges.Add(new ChargeRecord());
                charged.Arrests.Add(arrest);
                charged.Evidence.Add(new EvidenceRecord { Type = "Frisk", Processed = true });
                CivilianProfile wanted = core.Database.GetOrCreateCivilian("Wanted", "Person");
                wanted.Warrants.Add(new WarrantRecord());

                // Three charges and processed Frisk evidence give a High risk record with the
                // frisk and evidence flags set.
                PrisonerCustodyRecord first = core.Custody.Book(charged, "PLAYER", 1);
                Assert.Equal("High", first.RiskLevel);
                Assert.True(first.FriskCompleted);
                Assert.True(first.EvidenceSubmitted);
                // Booking the same civilian again returns the open record unchanged, keeping cell
                // 1 instead of 2.
                Assert.Same(first, core.Custody.Book(charged, "PLAYER", 2));
                Assert.Equal(1, first.HoldingCell);
                // A civilian with only a warrant is booked at Elevated risk.
                Assert.Equal("Elevated", core.Custody.Book(wanted, "PLAYER", 2).RiskLevel);

                // With custody disabled, Book returns null and adds no record, so the count stays
                // at two.
                core.Settings.Systems.EnablePrisonerCustody = false;
                Assert.Null(core.Custody.Book(core.Database.CreateRandomCivilian(), "PLAYER", 3));
                Assert.Equal(2, core.Database.Jail.Custody.Count);
            }
        }
    }
}
