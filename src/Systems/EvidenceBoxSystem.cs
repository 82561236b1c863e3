/*
 * Tracks one civilian's pending evidence as a briefcase prop held in the player's right hand and
 * lets the player turn it in at a configured drop point. RegisterEvidence sets the active civilian
 * and attaches the prop; Tick, called repeatedly, re-attaches the prop if it vanished while
 * unprocessed items remain, and watches the drop point. Submitting there marks each unprocessed
 * item court ready, raises EvidenceProcessed per item, marks the database dirty and then clears
 * the case and the prop.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Rage;
using Rage.Native;
using BCJusticeFramework.Core;
using BCJusticeFramework.Integration;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;

namespace BCJusticeFramework.Systems
{
    public sealed class EvidenceBoxSystem
    {
        private readonly BCJFSettings _settings;
        private readonly BCJFLogger _log;
        private readonly DatabaseService _db;
        private readonly RadioSystem _radio;
        /// <summary>
        /// Only one civilian is tracked at a time; a second RegisterEvidence replaces this
        /// reference, leaving the earlier civilian's items unprocessed here.
        /// </summary>
        private CivilianProfile _activeCivilian;
        private Rage.Object _caseProp;
        /// <summary>
        /// Read together with _caseProp.Exists() to decide whether a new prop must be spawned; both
        /// are reset only in DeleteCaseProp.
        /// </summary>
        private bool _caseEquipped;
        /// <summary>
        /// Blocks another submission for 30 ticks after one is made, so a held key cannot trigger
        /// repeat submissions.
        /// </summary>
        private int _debounce;

        public EvidenceBoxSystem(BCJFSettings settings, BCJFLogger log, DatabaseService db, RadioSystem radio)
        {
            _settings = settings;
            _log = log;
            _db = db;
            _radio = radio;
        }

        public void Tick()
        {
            // Returning before the countdown means the debounce freezes, rather than expires,
            // while the system is disabled.
            if (!_settings.Systems.EnableEvidenceBox) return;
            if (_debounce > 0) _debounce--;
            var p = Game.LocalPlayer.Character;
            if (p == null || !p.Exists()) return;
            if (_activeCivilian != null && HasUnprocessedEvidence(_activeCivilian)) EnsureEvidenceCaseEquipped();
            CheckEvidenceDropoff();
        }

        public void RegisterEvidence(CivilianProfile civ)
        {
            if (!_settings.Systems.EnableEvidenceBox || civ == null) return;
            _activeCivilian = civ;
            // If a prop is already attached and still exists, it is kept for the new civilian
            // instead of being replaced.
            EnsureEvidenceCaseEquipped();
            _radio.Push("Evidence secured in evidence case for " + civ.FullName + ".");
        }

        public void ClearActiveEvidenceCase()
        {
            DeleteCaseProp();
            _activeCivilian = null;
        }

        private bool HasUnprocessedEvidence(CivilianProfile civ)
        {
            // Any item with Processed false counts; an empty evidence list means there is nothing
            // to deliver, so no prop is re-created and the drop point stays inactive.
            return civ != null && civ.Evidence.Any(e => !e.Processed);
        }

        private void CheckEvidenceDropoff()
        {
            if (_activeCivilian == null || !HasUnprocessedEvidence(_activeCivilian)) return;
            // A drop point of exactly (0, 0, 0) means disabled, as set up in
            // BCJFEvidenceLocations; only X, Y and Z are compared.
            if (BCJFEvidenceLocations.EvidenceDropX == 0 && BCJFEvidenceLocations.EvidenceDropY == 0 && BCJFEvidenceLocations.EvidenceDropZ == 0) return;
            // No null check is needed here because Tick returns early when the player character is
            // null or missing.
            var p = Game.LocalPlayer.Character;
            var pos = new Vector3(BCJFEvidenceLocations.EvidenceDropX, BCJFEvidenceLocations.EvidenceDropY, BCJFEvidenceLocations.EvidenceDropZ);
            float d = p.DistanceTo(pos);
            // The marker is drawn on every tick while evidence is pending, whatever the distance,
            // and only the prompt depends on range.
            DrawMarker(pos);
            // For example, standing 1.5 units away shows the prompt, while standing 2.5 away shows
            // only the marker.
            if (d > 2f) return;
            Game.DisplayHelp("Press " + _settings.Keybinds.Interact + " to submit evidence case for processing.");
            // A configured key name that cannot be parsed falls back to Y, and IsKeyDown stays
            // true for as long as the key is held.
            if (_debounce == 0 && Game.IsKeyDown(ParseKey(_settings.Keybinds.Interact, Keys.Y)))
            {
                _debounce = 30;
                ProcessEvidenceCase();
            }
        }

        private void ProcessEvidenceCase()
        {
            if (_activeCivilian == null) return;
            int count = 0;
            foreach (var e in _activeCivilian.Evidence)
            {
                if (e.Processed) continue;
                e.Processed = true;
                e.ProcessedDate = DateTime.Now;
                e.CourtReady = true;
                e.ChainOfCustodyStatus = "Processed / Court Ready";
                // The event fires before Source is overwritten, so handlers see the item's
                // previous Source but already see Processed, CourtReady and the new status.
                BCJFApi.RaiseEvidenceProcessed(_activeCivilian, e);
                e.Source = "Evidence Box / Property Room";
                count++;
            }
            // The database is marked dirty only when at least one item changed.
            if (count > 0)
            {
                _db.MarkDirty();
                _radio.Push("Evidence case submitted: " + count + " item(s) processed for court.");
                _log.Info("[EVIDENCE BOX] Processed " + count + " evidence item(s) for " + _activeCivilian.FullName + ".");
            }
            else
            {
                _radio.Push("No unprocessed evidence found in the evidence case.");
            }
            // The case is cleared even when nothing was processed, which deletes the prop and
            // drops the active civilian.
            ClearActiveEvidenceCase();
        }

        private void EnsureEvidenceCaseEquipped()
        {
            try
            {
                // This early exit is hit on most ticks once the prop exists, so spawning happens
                // only when no prop is held.
                if (_caseEquipped && _caseProp != null && _caseProp.Exists()) return;
                var p = Game.LocalPlayer.Character;
                if (p == null || !p.Exists()) return;
                var model = new Model("w_am_case");
                if (!model.IsLoaded) model.LoadAndWait();
                _caseProp = new Rage.Object(model, p.Position);
                // The position and rotation offsets are applied relative to the right-hand bone,
                // so the prop follows the hand.
                _caseProp.AttachTo(p, p.GetBoneIndex(PedBoneId.RightHand), new Vector3(0.10f, 0.02f, -0.05f), new Rotator(0f, 90f, 0f));
                // The flag is set only after the attach succeeds; if anything above throws, it
                // stays false and the next Tick tries again.
                _caseEquipped = true;
            }
            catch (Exception ex)
            {
                _log.Warn("[EVIDENCE BOX] Could not equip evidence case: " + ex.Message);
            }
        }

        private void DeleteCaseProp()
        {
            try
            {
                if (_caseProp != null && _caseProp.Exists()) _caseProp.Delete();
            }
            catch (Exception ex)
            {
                _log.Warn("[EVIDENCE BOX] Could not delete evidence case: " + ex.Message);
            }
            // The reference and flag are cleared even if Delete throws, so the next equip always
            // spawns a fresh prop.
            _caseProp = null;
            _caseEquipped = false;
        }

        private void DrawMarker(Vector3 pos)
        {
            // The marker is drawn 1 unit below the drop Z and must be redrawn on each tick to stay
            // visible.
            NativeFunction.Natives.DRAW_MARKER(1, pos.X, pos.Y, pos.Z - 1.0f, 0f, 0f, 0f, 0f, 0f, 0f, 1f, 1f, 1f, 0, 100, 255, 150, false, false, 2, false, null, null, false);
        }

        private Keys ParseKey(string value, Keys fallback)
        {
            // Parsing ignores case, so "y" yields Keys.Y; a null, empty or unknown name throws,
            // and the catch returns the fallback.
            try { return (Keys)Enum.Parse(typeof(Keys), value, true); }
            catch { return fallback; }
        }
    }
}
