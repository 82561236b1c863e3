/*
 * Writes timestamped, levelled lines to a log file and to the game's log, with Info, Warn and
 * Error as thin wrappers over one writer.
 */
using System;
using System.IO;

namespace BCJusticeFramework.Services
{
    public sealed class BCJFLogger
    {
        private readonly string _file;

        public BCJFLogger(string file)
        {
            _file = file;
        }

        public void Info(string msg)
        {
            Write("INFO", msg);
        }

        public void Warn(string msg)
        {
            Write("WARN", msg);
        }

        public void Error(string msg)
        {
            Write("ERROR", msg);
        }

        private void Write(string level, string msg)
        {
            string line = string.Format("[{0:yyyy-MM-dd HH:mm:ss}] [{1}] {2}", DateTime.Now, level, msg);
            // Each sink has its own try, so a failed file write still reaches the game log, and
            // errors are discarded so logging never throws to the caller.
            try
            {
                File.AppendAllText(_file, line + Environment.NewLine);
            }
            catch
            {
            }

            try
            {
                Rage.Game.LogTrivial("[BCJF] " + line);
            }
            catch
            {
            }
        }
    }
}
