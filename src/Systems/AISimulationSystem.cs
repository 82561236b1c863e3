/*
 * Drives background AI activity from a per-call counter. Tick always advances the world-scene
 * system first. When AI officers are enabled, it waits max(10, WorldActivitySeconds) × 60 calls
 * between events; with a setting of 30 that is 1800 calls, so the event fires on the 1801st. A
 * 0–99 roll picks the event, and a roll whose feature flag is off drops through to the next band,
 * so a roll of 20 with stops disabled still runs a stop if arrests are enabled. Stops use a
 * spawned world scene, and the record-only automation path is used only when no world-scene system
 * exists.
 */
using System;
using BCJusticeFramework.Core;
using BCJusticeFramework.Services;
using Rage;

namespace BCJusticeFramework.Systems
{
    public sealed class AISimulationSystem
    {
        private readonly BCJFSettings _settings;
        private readonly BCJFLogger _log;
        private readonly DatabaseService _db;
        private readonly RadioSystem _radio;
        private readonly CourtSystem _court;
        private readonly JailSystem _jail;
        private readonly BackupSystem _backup;
        private readonly AIAutomationSystem _automation;
        private readonly AITrafficStopWorldSystem _worldScenes;
        private int _timer;
        public AISimulationSystem(BCJFSettings settings, BCJFLogger log, DatabaseService db, RadioSystem radio, CourtSystem court, JailSystem jail, BackupSystem backup, AIAutomationSystem automation, AITrafficStopWorldSystem worldScenes)
        {
            _settings = settings; _log = log; _db = db; _radio = radio; _court = court; _jail = jail; _backup = backup; _automation = automation; _worldScenes = worldScenes;
        }

        public void Tick()
        {
            _worldScenes?.Tick();
            if (!_settings.AI.EnableAIOfficers || _automation == null) return;
            int interval = Math.Max(10, _settings.AI.WorldActivitySeconds) * 60;
            if (_timer++ < interval) return;
            _timer = 0;
            int roll = RandomUtil.Next(0, 100);
            if (roll < 35 && _settings.AI.EnableAIStops) RunAIStop();
            else if (roll < 60 && _settings.AI.EnableAIArrests) RunAIStop();
            else if (roll < 80 && _settings.AI.EnableAITransport) _backup.RequestBackup("prisoner transport", true);
            else if (_settings.AI.EnableAIPrisonerRelease) _radio.Push("AI jail staff completed prisoner release review.");
        }

        private void RunAIStop()
        {
            var civ = _db.CreateRandomCivilian();
            if (_worldScenes != null) _worldScenes.TrySpawnTrafficStopScene(civ);
            else _automation.RunAITrafficStop(civ);
        }
    }
}
