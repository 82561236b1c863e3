/*
 * Loads the framework into the plugin host. Initialize creates the core object, then starts a
 * named game fiber that waits two seconds, starts the core and calls Tick repeatedly, yielding
 * between calls, until IsRunning turns false. Finally stops the core if it was ever assigned.
 * Errors raised while creating the core or starting the fiber, and errors raised during shutdown,
 * are logged instead of thrown.
 */
using BCJusticeFramework.Core;
using LSPD_First_Response.Mod.API;
using Rage;
using System;

namespace BCJusticeFramework
{
    public class BCJusticeFrameworkPlugin : Plugin
    {
        public static BCJFPlugin Core { get; private set; }

        public override void Initialize()
        {
            Game.LogTrivial("[BCJF] Initializing.");
            try
            {
                Core = new BCJFPlugin();

                GameFiber.StartNew(delegate
                {
                    GameFiber.Sleep(2000);
                    Core.Start();
                    Game.LogTrivial("[BCJF] Started successfully.");

                    while (Core.IsRunning)
                    {
                        Core.Tick();
                        GameFiber.Yield();
                    }
                }, "BCJF Main Fiber");
            }
            catch (Exception ex)
            {
                Game.LogTrivial("[BCJF] Initialize Error: " + ex);
            }
        }

        public override void Finally()
        {
            try
            {
                // The null-conditional call lets unloading finish even when Initialize failed
                // before Core was assigned.
                Core?.Stop();
            }
            catch (Exception ex)
            {
                Game.LogTrivial("[BCJF] Shutdown Error: " + ex);
            }
            Game.LogTrivial("[BCJF] Unloaded.");
        }
    }
}
