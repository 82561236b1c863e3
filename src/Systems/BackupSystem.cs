/*
 * Caps how many backup units respond at once. Each accepted request takes one slot, Tick frees
 * slots at random over time, and the outcome is reported on the radio.
 */
using System;
using BCJusticeFramework.Core;
using BCJusticeFramework.Services;

namespace BCJusticeFramework.Systems
{
    public sealed class BackupSystem
    {
        private readonly BCJFSettings _settings;
        private readonly BCJFLogger _log;
        private readonly RadioSystem _radio;
        private int _activeResponders;

        public BackupSystem(BCJFSettings settings, BCJFLogger log, RadioSystem radio)
        {
            _settings = settings;
            _log = log;
            _radio = radio;
        }

        public void Tick()
        {
            // Each call frees at most one responder, only when the RandomUtil.Chance(1) roll
            // succeeds, so busy slots come back gradually.
            if (_activeResponders > 0 && RandomUtil.Chance(1)) _activeResponders--;
        }

        public void RequestBackup(string type, bool requestedByAI)
        {
            // A maximum of 3 with 2 active leaves 1 free unit; Math.Max keeps a lowered maximum
            // from giving a negative count.
            int freeUnits = Math.Max(0, _settings.AI.MaxBackupResponders - _activeResponders);
            if (freeUnits <= 0)
            {
                _radio.Push("No units currently available for " + type + ".");
                return;
            }

            _activeResponders++;
            _radio.Push((requestedByAI ? "AI unit" : "Player") + " requesting " + type + ". One nearby unit is responding.");
        }
    }
}
