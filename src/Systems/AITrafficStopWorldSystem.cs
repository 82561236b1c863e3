/*
 * Spawns a short-lived roadside traffic-stop scene ahead of the player: a police car, a parked
 * sedan, an officer and a driver. Whether or not the scene spawns, it also passes the civilian to
 * the automation system's data-only AI traffic stop. Each spawned set of entities is kept as a
 * Scene stamped with its creation time. Tick, called repeatedly by the owner, deletes every scene
 * older than the configured lifetime and drops it from the list.
 */
using System;
using System.Collections.Generic;
using Rage;
using BCJusticeFramework.Core;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;

namespace BCJusticeFramework.Systems
{
    public sealed class AITrafficStopWorldSystem
    {
        private readonly BCJFSettings _settings;
        private readonly BCJFLogger _log;
        private readonly DatabaseService _db;
        private readonly RadioSystem _radio;
        private readonly AIAutomationSystem _automation;
        /// <summary>
        /// Scenes spawned and not yet deleted, in creation order because new ones are appended;
        /// only the cleanup in Tick removes entries.
        /// </summary>
        private readonly List<Scene> _scenes = new List<Scene>();

        /// <summary>
        /// Groups the four spawned entities so cleanup can delete them together, with Created
        /// deciding when they expire.
        /// </summary>
        private sealed class Scene
        {
            public string CivilianId;
            public Ped Officer;
            public Ped Suspect;
            public Vehicle PoliceVehicle;
            public Vehicle SuspectVehicle;
            public DateTime Created;
        }

        public AITrafficStopWorldSystem(BCJFSettings settings, BCJFLogger log, DatabaseService db, RadioSystem radio, AIAutomationSystem automation)
        {
            _settings = settings;
            _log = log;
            _db = db;
            _radio = radio;
            _automation = automation;
        }

        /// <summary>
        /// Cleanup errors are logged as warnings and swallowed, so an exception never reaches the
        /// caller of Tick.
        /// </summary>
        public void Tick()
        {
            try
            {
                CleanupExpiredScenes();
            }
            catch (Exception ex)
            {
                _log.Warn("AI world scene cleanup failed: " + ex.Message);
            }
        }

        public void TrySpawnTrafficStopScene(CivilianProfile civ)
        {
            // A disabled setting or a null civilian skips spawning but still runs the data-only
            // stop, so RunAITrafficStop can be handed null from here.
            if (!_settings.AI.EnableAIWorldScenes || civ == null)
            {
                _automation.RunAITrafficStop(civ);
                return;
            }

            try
            {
                Ped player = Game.LocalPlayer.Character;
                // Without a live player character there is no position to place the scene, so the
                // data-only stop is used instead.
                if (player == null || !player.Exists())
                {
                    _automation.RunAITrafficStop(civ);
                    return;
                }

                // The distance ahead along the player's facing comes from RandomUtil.Next(80,
                // 140); a roll of 100 puts the target 100 units ahead, and GetNextPositionOnStreet
                // then moves it to a nearby street position.
                Vector3 target = player.Position + player.ForwardVector * RandomUtil.Next(80, 140);
                Vector3 spawn = World.GetNextPositionOnStreet(target);
                float heading = player.Heading;

                // The other three positions are offsets from this car's vectors, so it must be
                // created first. The sedan goes 8 units ahead, and the officer 2 units to the
                // car's right.
                Vehicle policeVeh = new Vehicle("police", spawn, heading);
                Vehicle suspectVeh = new Vehicle("asea", spawn + policeVeh.ForwardVector * 8.0f, heading);
                Ped officer = new Ped("s_m_y_cop_01", spawn + policeVeh.RightVector * 2.0f, heading);
                // The driver stands 2 units right of the sedan with heading plus 180, turned back
                // toward the police car.
                Ped suspect = new Ped("a_m_y_business_01", suspectVeh.Position + suspectVeh.RightVector * 2.0f, heading + 180.0f);

                // Persistent entities are not removed by the game on its own, so they last until
                // DeleteScene; the Exists checks skip any entity that failed to spawn.
                if (policeVeh.Exists()) policeVeh.IsPersistent = true;
                if (suspectVeh.Exists()) suspectVeh.IsPersistent = true;
                if (officer.Exists()) officer.IsPersistent = true;
                if (suspect.Exists()) suspect.IsPersistent = true;

                _scenes.Add(new Scene
                {
                    CivilianId = civ.Id,
                    Officer = officer,
                    Suspect = suspect,
                    PoliceVehicle = policeVeh,
                    SuspectVehicle = suspectVeh,
                    Created = DateTime.Now
                });

                _radio.Push("AI unit is conducting a visible roadside traffic stop nearby.");
                _automation.RunAITrafficStop(civ);
            }
            catch (Exception ex)
            {
                // A spawn error still lets the civilian go through the data-only stop, so the
                // stop's result does not depend on the world scene.
                _log.Warn("AI world scene spawn failed, using data-only AI stop: " + ex.Message);
                _automation.RunAITrafficStop(civ);
            }
        }

        private void CleanupExpiredScenes()
        {
            // The lifetime is the configured seconds, never less than 30; a setting of 10 gives 30
            // and a setting of 120 gives 120.
            int max = Math.Max(30, _settings.AI.AIWorldSceneSeconds);
            // Walking backwards keeps RemoveAt from shifting the indices that are still to be
            // visited.
            for (int i = _scenes.Count - 1; i >= 0; i--)
            {
                if ((DateTime.Now - _scenes[i].Created).TotalSeconds < max)
                    continue;

                DeleteScene(_scenes[i]);
                _scenes.RemoveAt(i);
            }
        }

        private void DeleteScene(Scene scene)
        {
            // Each delete has its own empty catch, so a failure on one entity still lets the
            // others be deleted.
            try { if (scene.Officer != null && scene.Officer.Exists()) scene.Officer.Delete(); } catch { }
            try { if (scene.Suspect != null && scene.Suspect.Exists()) scene.Suspect.Delete(); } catch { }
            try { if (scene.PoliceVehicle != null && scene.PoliceVehicle.Exists()) scene.PoliceVehicle.Delete(); } catch { }
            try { if (scene.SuspectVehicle != null && scene.SuspectVehicle.Exists()) scene.SuspectVehicle.Delete(); } catch { }
        }
    }
}
