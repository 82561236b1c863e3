/*
 * Tracks prisoners from booking into a holding cell through to hand-over at the prison.
 * PrisonerCustodySystem creates and updates custody records and also mirrors their status onto the
 * civilian profile. PrisonTransferSystem groups open custody records into a transfer sized by bus
 * capacity and staging points. Its per-frame Tick watches for the player at the drop point and
 * closes the latest open transfer there. Both classes share the Jail collections in
 * DatabaseService and call MarkDirty after every change.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BCJusticeFramework.Core;
using BCJusticeFramework.Integration;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;
using Rage;
using Rage.Native;

namespace BCJusticeFramework.Systems
{
    public sealed class PrisonerCustodySystem
    {
        private readonly BCJFSettings _settings;
        private readonly BCJFLogger _log;
        private readonly DatabaseService _db;
        private readonly RadioSystem _radio;

        public PrisonerCustodySystem(BCJFSettings settings, BCJFLogger log, DatabaseService db, RadioSystem radio)
        {
            _settings = settings;
            _log = log;
            _db = db;
            _radio = radio;
        }

        public void Tick()
        {
        }

        public PrisonerCustodyRecord Book(CivilianProfile civ, string officerId, int cellNumber)
        {
            if (!_settings.Systems.EnablePrisonerCustody) return null;
            if (civ == null) return null;

            // A civilian has at most one open (not Transferred) record, so booking someone already
            // held returns that record unchanged, and the cell number passed in is ignored.
            var existing = _db.Jail.Custody.FirstOrDefault(x => x.CivilianId == civ.Id && !x.Transferred);
            if (existing != null) return existing;

            // FriskCompleted is set when any evidence type contains "Frisk" or "Search".
            // EvidenceSubmitted is set when any evidence item is already processed.
            var record = new PrisonerCustodyRecord
            {
                Id = Guid.NewGuid().ToString("N"),
                CivilianId = civ.Id,
                CivilianName = civ.FullName,
                ArrestingOfficerId = officerId,
                HoldingCell = cellNumber,
                Status = "In Holding",
                RiskLevel = GetRiskLevel(civ),
                Booked = DateTime.Now,
                FriskCompleted = civ.Evidence.Any(e => e.Type != null && (e.Type.Contains("Frisk") || e.Type.Contains("Search"))),
                EvidenceSubmitted = civ.Evidence.Any(e => e.Processed)
            };

            // Keeps the profile in step with the record, which is what other views read for
            // custody state.
            civ.InCustody = true;
            civ.CustodyStatus = record.Status;
            civ.HoldingCellText = "Cell " + cellNumber;

            _db.Jail.Custody.Add(record);
            _db.MarkDirty();

            // Listeners are notified only after the record is stored, so they can find it in the
            // database.
            BCJFApi.RaisePrisonerBooked(civ, record);

            _radio.Push(civ.FullName + " booked into Cell " + cellNumber + ".");
            _log.Info("[CUSTODY] " + civ.FullName + " booked into cell " + cellNumber + ". Risk=" + record.RiskLevel);
            return record;
        }

        public void MarkAwaitingTransfer(CivilianProfile civ)
        {
            if (civ == null) return;

            // Only the open record is changed. A civilian with no booking, or one already
            // transferred, is silently ignored.
            var record = _db.Jail.Custody.FirstOrDefault(x => x.CivilianId == civ.Id && !x.Transferred);
            if (record == null) return;

            record.Status = "Awaiting Transfer";
            record.TransferReady = true;
            record.TransferScheduled = DateTime.Now;
            civ.CustodyStatus = record.Status;
            _db.MarkDirty();

            _radio.Push(civ.FullName + " marked awaiting prison transfer.");
            _log.Info("[CUSTODY] " + civ.FullName + " marked awaiting transfer.");
        }

        /// <summary>
        /// Charges are counted from the most recent arrest only, which is the last entry in the
        /// list. Example: 3 or more charges on that arrest gives "High" even with no warrants. With
        /// fewer charges, any warrant gives "Elevated". With neither, a random roll picks "Escape
        /// Risk" or "Normal".
        /// </summary>
        private string GetRiskLevel(CivilianProfile civ)
        {
            int charges = civ.Arrests.Count > 0 ? civ.Arrests[civ.Arrests.Count - 1].Charges.Count : 0;
            if (charges >= 3) return "High";
            if (civ.Warrants.Count > 0) return "Elevated";
            return RandomUtil.Chance(15) ? "Escape Risk" : "Normal";
        }
    }

    public sealed class PrisonTransferSystem
    {
        private readonly BCJFSettings _settings;
        private readonly BCJFLogger _log;
        private readonly DatabaseService _db;
        private readonly RadioSystem _radio;
        private readonly CareerSystem _career;
        /// <summary>
        /// Frames left before the intake key is accepted again. It is set at intake and counted
        /// down in Tick.
        /// </summary>
        private int _debounce;

        public PrisonTransferSystem(BCJFSettings settings, BCJFLogger log, DatabaseService db, RadioSystem radio, CareerSystem career)
        {
            _settings = settings;
            _log = log;
            _db = db;
            _radio = radio;
            _career = career;
        }

        public void Tick()
        {
            if (!_settings.Systems.EnablePrisonTransfers) return;
            // The countdown only runs while transfers are enabled. A value left over while they
            // are disabled stays frozen until they are enabled again.
            if (_debounce > 0) _debounce--;
            CheckPrisonDropoff();
        }

        public PrisonTransferRecord QueueTransfer(bool playerDriving)
        {
            // Records still "In Holding" are included too, so a transfer can be queued without
            // MarkAwaitingTransfer having been called first. Prisoners already on a transfer are
            // left out.
            var queued = _db.Jail.Custody.Where(x =>
                !x.Transferred && x.Status != "Transport Scheduled" &&
                (x.TransferReady || x.Status == "Awaiting Transfer" || x.Status == "In Holding")).ToList();

            if (queued.Count == 0)
            {
                _radio.Push("No prisoners are ready for transfer.");
                return null;
            }

            // Math.Max keeps the divisor at least 1, so a zero or negative setting can't divide by
            // zero.
            int maxPerBus = Math.Max(1, _settings.PrisonTransfer.MaxPrisonersPerBus);
            // Example: 7 queued with 3 per bus gives Ceiling(2.33) = 3 buses.
            int neededBuses = (int)Math.Ceiling(queued.Count / (double)maxPerBus);
            int availableBuses = GetAvailableBusCount();

            if (availableBuses <= 0)
            {
                _radio.Push("No prison bus staging coordinates are available.");
                return null;
            }

            // The bus count is capped by the staging points that are configured. In the example, 2
            // valid points cut it to 2 buses, so maxTotal becomes 6. The seventh prisoner keeps
            // their status and is picked up by a later call.
            neededBuses = Math.Min(neededBuses, availableBuses);

            var transfer = new PrisonTransferRecord
            {
                Id = Guid.NewGuid().ToString("N"),
                BusNumber = neededBuses,
                PlayerDriving = playerDriving,
                Status = "Queued"
            };

            int maxTotal = maxPerBus * neededBuses;
            // Queued is in database order, so the earliest-added records fill the seats first.
            foreach (var record in queued.Take(maxTotal))
            {
                transfer.CivilianIds.Add(record.CivilianId);
                // This status keeps these prisoners out of the next QueueTransfer call.
                record.Status = "Transport Scheduled";
                record.TransferReady = true;
                record.TransferScheduled = DateTime.Now;
            }

            _db.Jail.Transfers.Add(transfer);
            _db.MarkDirty();

            string vehicleWord = neededBuses == 1 ? "transport vehicle" : "transport vehicles";
            _radio.Push("Prison transfer queued: " + transfer.CivilianIds.Count + " prisoner(s). " + neededBuses + " " + vehicleWord + " staged.");
            _log.Info("[TRANSFER] Queued transfer " + transfer.Id + " Prisoners=" + transfer.CivilianIds.Count + " Vehicles=" + neededBuses + " PlayerDriving=" + playerDriving);
            BCJFApi.RaisePrisonTransferQueued(transfer);
            return transfer;
        }

        private void CheckPrisonDropoff()
        {
            // When all three drop coordinates are zero there is no drop point, so no marker,
            // prompt or intake happens.
            if (BCJFPrisonTransferLocations.PrisonDropX == 0f &&
                BCJFPrisonTransferLocations.PrisonDropY == 0f &&
                BCJFPrisonTransferLocations.PrisonDropZ == 0f)
            {
                return;
            }

            Ped player = Game.LocalPlayer.Character;
            if (player == null || !player.Exists()) return;

            Vector3 drop = new Vector3(
                BCJFPrisonTransferLocations.PrisonDropX,
                BCJFPrisonTransferLocations.PrisonDropY,
                BCJFPrisonTransferLocations.PrisonDropZ);

            // The marker and help prompt only show within 3 units of the drop point, and the key
            // is only read there too.
            if (player.DistanceTo(drop) > 3.0f) return;

            NativeFunction.Natives.DRAW_MARKER(1, drop.X, drop.Y, drop.Z - 1.0f, 0f, 0f, 0f, 0f, 0f, 0f, 1.2f, 1.2f, 1.2f, 255, 180, 0, 150, false, false, 2, false, null, null, false);
            Game.DisplayHelp("Press " + _settings.Keybinds.Interact + " to complete prison transfer intake.");

            // An Interact binding that does not name a Keys value falls back to Y.
            if (_debounce == 0 && Game.IsKeyDown(ParseKey(_settings.Keybinds.Interact, Keys.Y)))
            {
                // This stops a key held over several frames from completing more than one
                // transfer.
                _debounce = 40;
                CompleteLatestTransfer();
            }
        }

        public void CompleteLatestTransfer()
        {
            // This picks the most recently added transfer that is not complete, so older open
            // transfers wait for later intakes.
            var transfer = _db.Jail.Transfers.LastOrDefault(x => x.Status != "Complete");
            if (transfer == null)
            {
                _radio.Push("No active prison transfer found.");
                return;
            }

            int completed = 0;
            foreach (string id in transfer.CivilianIds)
            {
                // Only open custody records are closed. A prisoner who was already transferred
                // does not add to completed, but their profile is still updated and the event
                // still fires.
                var custody = _db.Jail.Custody.FirstOrDefault(x => x.CivilianId == id && !x.Transferred);
                var civ = _db.GetById(id);

                if (custody != null)
                {
                    custody.Status = "Transferred";
                    custody.Transferred = true;
                    custody.TransferredDate = DateTime.Now;
                    completed++;
                }

                if (civ != null)
                {
                    // InCustody stays true because the prisoner is now held by the prison.
                    civ.InCustody = true;
                    civ.CustodyStatus = "Transferred to State Prison";
                    BCJFApi.RaisePrisonerTransferred(civ, transfer);
                }
            }

            // The transfer is marked complete, and the officer counter and career award still
            // apply, even when no custody record matched.
            transfer.Status = "Complete";
            // Credit always goes to the "PLAYER" officer entry. The PlayerDriving flag on the
            // transfer is not checked.
            _db.GetOrCreateOfficer("PLAYER").PrisonTransportsCompleted++;

            if (_career != null)
            {
                _career.Award("PLAYER", "Prisoner transfer completed", _settings.Career.PrisonTransferXP, _settings.Career.ProperProcedurePoints);
            }

            _db.MarkDirty();
            _radio.Push("Prison transfer completed: " + completed + " prisoner(s) handed over to state intake.");
            _log.Info("[TRANSFER] Completed prison transfer " + transfer.Id + ". Completed=" + completed);
        }

        private int GetAvailableBusCount()
        {
            // Each of the five staging points counts when any of its coordinates is non-zero, so
            // the result ranges from 0 to 5.
            int count = 0;
            if (IsValidBusLocation(BCJFPrisonTransferLocations.Bus1X, BCJFPrisonTransferLocations.Bus1Y, BCJFPrisonTransferLocations.Bus1Z)) count++;
            if (IsValidBusLocation(BCJFPrisonTransferLocations.Bus2X, BCJFPrisonTransferLocations.Bus2Y, BCJFPrisonTransferLocations.Bus2Z)) count++;
            if (IsValidBusLocation(BCJFPrisonTransferLocations.Bus3X, BCJFPrisonTransferLocations.Bus3Y, BCJFPrisonTransferLocations.Bus3Z)) count++;
            if (IsValidBusLocation(BCJFPrisonTransferLocations.Bus4X, BCJFPrisonTransferLocations.Bus4Y, BCJFPrisonTransferLocations.Bus4Z)) count++;
            if (IsValidBusLocation(BCJFPrisonTransferLocations.Bus5X, BCJFPrisonTransferLocations.Bus5Y, BCJFPrisonTransferLocations.Bus5Z)) count++;
            return count;
        }

        private bool IsValidBusLocation(float x, float y, float z)
        {
            return x != 0f || y != 0f || z != 0f;
        }

        private Keys ParseKey(string value, Keys fallback)
        {
            // The match ignores case. A null, empty or unknown name throws, and the catch returns
            // the fallback instead.
            try { return (Keys)Enum.Parse(typeof(Keys), value, true); }
            catch { return fallback; }
        }
    }
}
