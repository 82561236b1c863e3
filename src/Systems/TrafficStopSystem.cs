/*
 * Turns the player's LSPDFR pullovers into civilian stop records and manages the stopped ped and
 * the traffic around it. Tick is polled and compares IsPlayerPerformingPullover with the value
 * from the previous tick. A rising edge resolves the suspect ped, vehicle and profile and starts a
 * stop; a falling edge ends it. While a stop is Active, vehicles near the suspect vehicle have
 * their top speed capped. The paths that reach Cleared close the newest history record and reset
 * TopSpeed on all vehicles. The order commands act on the suspect ped and vehicle cached when the
 * stop began.
 */
using System; using System.Collections.Generic; using System.Linq; using BCJusticeFramework.Core; using BCJusticeFramework.Integration; using BCJusticeFramework.Models; using BCJusticeFramework.Services; using LSPD_First_Response.Mod.API; using Rage; using Rage.Native;

namespace BCJusticeFramework.Systems
{
    public sealed class TrafficStopSystem
    {
        private readonly BCJFSettings _settings;
        private readonly BCJFLogger _log;
        private readonly DatabaseService _db;
        private readonly RadioSystem _radio;
        private readonly DialogueSystem _dialogue;
        /// <summary>
        /// Set when a stop starts and reset by RestoreTraffic. The speed cap runs only while this
        /// is set and State is Active.
        /// </summary>
        private bool _protectionZoneActive;
        /// <summary>
        /// Holds the pullover flag from the previous tick for edge detection. It is written only
        /// when the tick body reaches its last line.
        /// </summary>
        private bool _wasInPullover;
        private Ped _currentSuspectPed;
        private Vehicle _currentSuspectVehicle;
        public TrafficStopState State { get; private set; }
        public CivilianProfile CurrentCivilian { get; private set; }
        /// <summary>
        /// The radius is measured from the suspect vehicle's position. Any vehicle inside it moving
        /// faster than _slowSpeed gets its TopSpeed set to _slowSpeed.
        /// </summary>
        private float _protectionRadius = 40f;
        private float _slowSpeed = 8f;
        /// <summary>
        /// Maps each ped to the profile generated for it, so a ped stopped again reuses the same
        /// name instead of getting a new one. No entry is removed here.
        /// </summary>
        private readonly Dictionary<Ped, CivilianProfile> _pedProfiles = new Dictionary<Ped, CivilianProfile>();
        public TrafficStopSystem(BCJFSettings settings, BCJFLogger log, DatabaseService db, RadioSystem radio, DialogueSystem dialogue) { _settings=settings;_log=log;_db=db;_radio=radio;_dialogue=dialogue; }

        public void Tick()
        {
            // With stops disabled nothing runs, including the _wasInPullover update, so the edge
            // state stays frozen until stops are re-enabled.
            if(!_settings.Systems.EnableTrafficStops) return;
            try
            {
                bool inPullover = Functions.IsPlayerPerformingPullover();
                if(!_wasInPullover && inPullover)
                {
                    CivilianProfile civ=null;
                    // Any failure reading the suspect leaves civ null and no tracked suspect, and
                    // falls through to a random civilian, so a stop is always recorded even without
                    // a readable ped.
                    SetCurrentSuspect(null);
                    try{var suspect=Functions.GetPulloverSuspect(Functions.GetCurrentPullover()); SetCurrentSuspect(suspect); civ=GetOrCreateProfileForPed(suspect);}catch(Exception e){_log.Warn("[TrafficStopSystem] Could not read pullover suspect: "+e.Message);}
                    if(civ==null) civ=_db.CreateRandomCivilian();
                    // Passing false records a player stop rather than an AI stop.
                    OnTrafficStopStarted(civ,false);
                }
                // Falling edge only, and only for a stop still active (Leave Scene has already
                // cleared it); when RequireOfficerReturnToVehicle is set this moves to
                // OfficerReturningToVehicle and the clear happens in the check below once the
                // player is in any vehicle.
                if(_wasInPullover && !inPullover && State==TrafficStopState.Active) OnTrafficStopEnded();
                // The cap is reapplied every tick so vehicles that drive into the radius after the
                // stop began are slowed too.
                if(State==TrafficStopState.Active && _protectionZoneActive) { RunProtectionZone(); }
                // Any vehicle counts, not only the officer's own. Exists is checked first so a
                // missing player character never reaches IsInAnyVehicle.
                if(State==TrafficStopState.OfficerReturningToVehicle && Game.LocalPlayer.Character.Exists() && Game.LocalPlayer.Character.IsInAnyVehicle(false)) { OnOfficerReturnedToVehicle(); }
                _wasInPullover=inPullover;
            } catch(Exception e) { _log.Warn("[TrafficStopSystem] Tick Error: "+e.Message); }
        }

        /// <summary>
        /// Tasks the suspect to drive off in the cached vehicle if still seated in it, otherwise to
        /// wander on foot. It then clears the stop in whatever state it is in.
        /// </summary>
        public void LeaveScene()
        {
            try
            {
                if(_currentSuspectPed!=null && _currentSuspectPed.Exists())
                {
                    if(_currentSuspectVehicle!=null && _currentSuspectVehicle.Exists() && _currentSuspectPed.IsInAnyVehicle(false)) NativeFunction.Natives.TASK_VEHICLE_DRIVE_WANDER(_currentSuspectPed,_currentSuspectVehicle,15f,786603);
                    else NativeFunction.Natives.TASK_WANDER_STANDARD(_currentSuspectPed,0,0);
                }
            } catch(Exception e) { _protectionZoneActive=false; _log.Warn("[TrafficStopSystem] LeaveScene failed: "+e.Message); }
            // These steps sit after the try/catch so the stop is cleared and traffic restored even
            // when tasking the ped throws.
            State=TrafficStopState.Cleared; CloseCurrentStop("Released"); _radio.Push("Traffic stop cleared. Driver released from the scene."); RestoreTraffic(); CurrentCivilian=null;
        }

        /// <summary>
        /// Example: a car 30 units from the suspect vehicle at speed 12 is capped to 8, while one
        /// 50 units away is left alone. A capped car keeps its cap after leaving the radius until
        /// RestoreTraffic runs.
        /// </summary>
        private void RunProtectionZone()
        {
            if(_currentSuspectVehicle==null||!_currentSuspectVehicle.Exists()) return;
            Vector3 zone=_currentSuspectVehicle.Position;
            foreach(var v in World.GetAllVehicles())
            {
                // The suspect vehicle and the vehicle the player is in are never capped.
                if(v==null||!v.Exists()) continue; if(v==_currentSuspectVehicle) continue; if(Game.LocalPlayer.Character.IsInVehicle(v,false)) continue;
                float dist=v.DistanceTo(zone); if(dist>_protectionRadius) continue;
                // Errors are swallowed per vehicle so one failing vehicle does not end the loop
                // for the rest.
                try{ if(v.Speed>_slowSpeed) v.TopSpeed=_slowSpeed; }catch{}
            }
        }


        /// <summary>
        /// The vehicle is reset to null before the lookup, so the previous stop's vehicle can never
        /// carry over. A vehicle is recorded only if the ped is seated at this moment.
        /// </summary>
        private void SetCurrentSuspect(Ped suspect)
        {
            _currentSuspectPed = suspect;
            _currentSuspectVehicle = null;

            try
            {
                if(suspect != null && suspect.Exists() && suspect.IsInAnyVehicle(false))
                    _currentSuspectVehicle = suspect.CurrentVehicle;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns null for a null or vanished ped; Tick then falls back to a random civilian.
        /// Otherwise it picks a first name by the ped's sex and a last name, and resolves them
        /// through the database.
        /// </summary>
        private CivilianProfile GetOrCreateProfileForPed(Ped ped)
        {
            if(ped == null || !ped.Exists()) return null;

            if(_pedProfiles.ContainsKey(ped))
                return _pedProfiles[ped];

            string first;

            if(ped.IsMale)
                first = NameGenerator.MaleFirst();
            else
                first = NameGenerator.FemaleFirst();

            CivilianProfile p = _db.GetOrCreateCivilian(first, NameGenerator.Last());
            _pedProfiles[ped] = p;

            return p;
        }

        /// <summary>
        /// A null profile is ignored and leaves State untouched. The appended record has no Ended
        /// time, which marks it as the open stop that CloseCurrentStop later finalizes.
        /// </summary>
        public void OnTrafficStopStarted(CivilianProfile civ, bool aiOfficer)
        {
            if(civ==null) return;
            State=TrafficStopState.Active; CurrentCivilian=civ; CurrentCivilian.TimesStopped++;
            CurrentCivilian.StopHistory.Add(new TrafficStopRecord{OfficerId=aiOfficer?"AI":"PLAYER",StopType=aiOfficer?"AI Traffic Stop":"Player Traffic Stop",Location="LSPDFR Pullover",Outcome="Active",Notes="Traffic stop detected by LSPDFR pullover system."});
            _db.IncrementOfficerActivity(aiOfficer?"AI":"PLAYER",1,0,0); _db.MarkDirty();
            BCJFApi.RaiseTrafficStopStarted(CurrentCivilian);
            _radio.Push((aiOfficer?"AI unit":"Player unit")+" initiating traffic stop with "+CurrentCivilian.FullName+".");
            _protectionZoneActive=true; _radio.Push("Traffic stop protection zone established.");
            _log.Info("Traffic stop started with "+CurrentCivilian.FullName);
        }
        /// <summary>
        /// Resolves the profile by name only and leaves the tracked suspect ped and vehicle as they
        /// were.
        /// </summary>
        public void OnTrafficStopStarted(string civilianFirst, string civilianLast, bool aiOfficer) { OnTrafficStopStarted(_db.GetOrCreateCivilian(civilianFirst,civilianLast),aiOfficer); }
        /// <summary>
        /// Reached from Tick once State is OfficerReturningToVehicle and the player has entered a
        /// vehicle.
        /// </summary>
        public void OnOfficerReturnedToVehicle()
        {
            State=TrafficStopState.Cleared; CloseCurrentStop("Cleared after officer returned to vehicle"); RestoreTraffic(); _radio.Push("Traffic stop cleared. Driver released after officer returned to vehicle."); _log.Info("Traffic stop cleared after officer returned to vehicle.");
        }
        /// <summary>
        /// Sets TopSpeed to 120 on every existing vehicle, not only the ones that were capped.
        /// </summary>
        private void RestoreTraffic()
        {
            _protectionZoneActive=false;
            foreach(var v in World.GetAllVehicles()){ if(v==null||!v.Exists()) continue; try{v.TopSpeed=120f;}catch{} }
        }
        /// <summary>
        /// Tick calls this only on the falling edge of a pullover while State is Active. In the
        /// waiting branch the caps stay in place until OnOfficerReturnedToVehicle restores traffic.
        /// </summary>
        public void OnTrafficStopEnded()
        {
            if(_settings.Realism.RequireOfficerReturnToVehicle)
            {
                State=TrafficStopState.OfficerReturningToVehicle;
                _radio.Push("Traffic stop completed. Waiting for officer to return to vehicle.");
                _log.Info("Traffic stop awaiting officer return.");
            }
            else
            {
                State=TrafficStopState.Cleared; CloseCurrentStop("Cleared"); _protectionZoneActive=false; RestoreTraffic(); _radio.Push("Traffic stop cleared."); _log.Info("Traffic stop cleared.");
            }
        }
        /// <summary>
        /// Only the newest record is touched, and only while its Ended is still the default value.
        /// A second call therefore does nothing, so the ended event fires once per stop. For
        /// example, LeaveScene after a plain end keeps the outcome "Cleared".
        /// </summary>
        private void CloseCurrentStop(string outcome)
        {
            if(CurrentCivilian==null || CurrentCivilian.StopHistory.Count==0) return;
            var r=CurrentCivilian.StopHistory[CurrentCivilian.StopHistory.Count-1];
            if(r.Ended==default(DateTime)){ r.Outcome=outcome; r.Ended=DateTime.Now; _db.MarkDirty(); BCJFApi.RaiseTrafficStopEnded(CurrentCivilian); }
        }

        /// <summary>
        /// Both question methods delegate to the dialogue system without checking the stop state.
        /// </summary>
        public void AskQuestion(string categoryName) { _dialogue.AskRandom(categoryName); }
        public void AskSpecificQuestion(DialogueQuestion question) { _dialogue.Ask(question); }

        /// <summary>
        /// Returns true both when the order is given and when the ped is already outside. It
        /// returns false when there is no suspect or the native call throws.
        /// </summary>
        public bool StepOutOfVehicle()
        {
            if(!HasCurrentSuspect())
            {
                _radio.Push("No active traffic stop suspect found.");
                return false;
            }

            try
            {
                if(_currentSuspectPed.IsInAnyVehicle(false))
                {
                    // Refreshes a missing cached vehicle from the ped's current one, which also
                    // lets ReturnToVehicle use it later.
                    if(_currentSuspectVehicle == null || !_currentSuspectVehicle.Exists())
                        _currentSuspectVehicle = _currentSuspectPed.CurrentVehicle;

                    NativeFunction.Natives.TASK_LEAVE_VEHICLE(_currentSuspectPed, _currentSuspectVehicle, 0);
                    _radio.Push("Subject ordered to step out of the vehicle.");
                    return true;
                }

                _radio.Push("Subject is already out of the vehicle.");
                return true;
            }
            catch(Exception e)
            {
                _log.Warn("[TrafficStopSystem] StepOutOfVehicle failed: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// The ped's current tasks are cleared before the follow task is issued.
        /// </summary>
        public bool FollowPlayer()
        {
            if(!HasCurrentSuspect())
            {
                _radio.Push("No active traffic stop suspect found.");
                return false;
            }

            try
            {
                Ped player = Game.LocalPlayer.Character;

                NativeFunction.Natives.CLEAR_PED_TASKS(_currentSuspectPed);

                NativeFunction.Natives.TASK_GO_TO_ENTITY(
                    _currentSuspectPed,
                    player,
                    -1,
                    2.0f,
                    1.0f,
                    1073741824,
                    0
                );

                _radio.Push("Subject ordered to follow you.");
                return true;
            }
            catch(Exception e)
            {
                _log.Warn("[TrafficStopSystem] FollowPlayer failed: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// The ped's current tasks are cleared before the stand-still task is issued.
        /// </summary>
        public bool StopHere()
        {
            if(!HasCurrentSuspect())
            {
                _radio.Push("No active traffic stop suspect found.");
                return false;
            }

            try
            {
                NativeFunction.Natives.CLEAR_PED_TASKS(_currentSuspectPed);
                NativeFunction.Natives.TASK_STAND_STILL(_currentSuspectPed, -1);

                _radio.Push("Subject ordered to stop here.");
                return true;
            }
            catch(Exception e)
            {
                _log.Warn("[TrafficStopSystem] StopHere failed: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Uses only the cached vehicle. If the ped was on foot when the stop began and
        /// StepOutOfVehicle never refreshed the vehicle, this returns false.
        /// </summary>
        public bool ReturnToVehicle()
        {
            if(!HasCurrentSuspect())
            {
                _radio.Push("No active traffic stop suspect found.");
                return false;
            }

            try
            {
                if(_currentSuspectVehicle != null && _currentSuspectVehicle.Exists())
                {
                    NativeFunction.Natives.CLEAR_PED_TASKS(_currentSuspectPed);

                    NativeFunction.Natives.TASK_ENTER_VEHICLE(
                        _currentSuspectPed,
                        _currentSuspectVehicle,
                        -1,
                        -1,
                        1.0f,
                        1,
                        0
                    );

                    _radio.Push("Subject ordered to return to the vehicle.");
                    return true;
                }

                _radio.Push("No subject vehicle found for this traffic stop.");
                return false;
            }
            catch(Exception e)
            {
                _log.Warn("[TrafficStopSystem] ReturnToVehicle failed: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// True only while a suspect ped is tracked and still exists in the world.
        /// </summary>
        private bool HasCurrentSuspect()
        {
            return _currentSuspectPed != null && _currentSuspectPed.Exists();
        }
    }
}
