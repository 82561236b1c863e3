// Stand-in for the hook's fibers (see Game.cs): each fiber is a thread that runs only while the
// frame loop has handed it control, so fibers take turns as cooperative fibers do.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Rage
{
    public sealed class GameFiber
    {
        private static readonly List<GameFiber> Fibers = new List<GameFiber>();
        [ThreadStatic] private static GameFiber _current;

        private readonly ThreadStart _start;
        private readonly string _name;
        private readonly SemaphoreSlim _resumed = new SemaphoreSlim(0);
        private readonly SemaphoreSlim _yielded = new SemaphoreSlim(0);
        private Thread _thread;
        private bool _finished;

        private GameFiber(ThreadStart start, string name)
        {
            _start = start;
            _name = name ?? "fiber";
        }

        /// <summary>
        /// The new fiber first runs on the next frame.
        /// </summary>
        public static GameFiber StartNew(ThreadStart start, string name = null)
        {
            GameFiber fiber = new GameFiber(start, name);
            Fibers.Add(fiber);
            return fiber;
        }

        /// <summary>
        /// Hands control back to the frame loop until the next frame. Outside a fiber it does
        /// nothing.
        /// </summary>
        public static void Yield()
        {
            GameFiber fiber = _current;
            if (fiber == null) return;
            fiber._yielded.Release();
            fiber._resumed.Wait();
        }

        /// <summary>
        /// Yields frame after frame until the time has passed; outside a fiber it blocks the thread.
        /// </summary>
        public static void Sleep(int milliseconds)
        {
            if (_current == null) { Thread.Sleep(milliseconds); return; }
            DateTime until = DateTime.UtcNow.AddMilliseconds(milliseconds);
            do Yield(); while (DateTime.UtcNow < until);
        }

        internal static void ResumeAll()
        {
            foreach (GameFiber fiber in Fibers.ToArray()) fiber.Resume();
            Fibers.RemoveAll(f => f._finished);
        }

        private void Resume()
        {
            if (_thread == null)
            {
                _thread = new Thread(Run) { IsBackground = true, Name = _name };
                _thread.Start();
            }
            else _resumed.Release();
            _yielded.Wait();
        }

        private void Run()
        {
            _current = this;
            try { _start(); }
            catch (Exception ex) when (!(ex is ThreadAbortException)) { Game.Print("[fiber] " + _name + " crashed: " + ex); }
            _finished = true;
            _yielded.Release();
        }
    }
}
