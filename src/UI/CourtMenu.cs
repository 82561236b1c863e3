/*
 * Shows court cases as a keyboard-driven help-text screen that is polled once per Tick call.
 * Opening pauses the game and closing unpauses it. While the screen is open, the selected case is
 * redrawn on every call. Key bindings are read from settings by name. A shared debounce counter,
 * lowered by one per call, stops one held key from acting on many consecutive calls.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BCJusticeFramework.Core;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;
using Rage;
using RAGENativeUI;
using RAGENativeUI.Elements;

namespace BCJusticeFramework.UI
{
    public sealed class CourtMenu
    {
        private readonly BCJFSettings _settings;
        private readonly DatabaseService _db;
        private int _index;
        private bool _open;
        private int _debounce;
        public CourtMenu(BCJFSettings settings, DatabaseService db) { _settings = settings; _db = db; }
        public void Tick()
        {
            if (_debounce > 0) _debounce--;
            // Opening waits for the debounce to run out, so the key cannot reopen the screen
            // straight after Close has set the counter to 25.
            if (!_open && Game.IsKeyDown(ParseKey(_settings.Keybinds.OpenCourtMenu, Keys.F7)) && _debounce == 0)
            {
                _open = true;
                _debounce = 25;
                Game.IsPaused = true;
            }
            if (!_open) return;
            // The case list is re-read each tick. If cases are removed, _index is pulled back to
            // the last case.
            var cases = _db.Court.Cases.ToList();
            if (cases.Count == 0)
            {
                Game.DisplayHelp("BCJF Court: no cases. Press Backspace to close.");
                if (Game.IsKeyDown(ParseKey(_settings.Keybinds.MenuBack, Keys.Back))) Close();
                return;
            }
            if (_index >= cases.Count) _index = cases.Count - 1;
            // Selection wraps in both directions: with 3 cases, Down from index 2 gives 0 and Up
            // from 0 gives (0 - 1 + 3) % 3 = 2. Down is handled first and sets the debounce, so
            // pressing both keys on one call only moves down.
            if ((Game.IsKeyDown(ParseKey(_settings.Keybinds.CourtDown, Keys.NumPad2)) || Game.IsKeyDown(Keys.Down)) && _debounce == 0) { _index = (_index + 1) % cases.Count; _debounce = 15; }
            if ((Game.IsKeyDown(ParseKey(_settings.Keybinds.CourtUp, Keys.NumPad8)) || Game.IsKeyDown(Keys.Up)) && _debounce == 0) { _index = (_index - 1 + cases.Count) % cases.Count; _debounce = 15; }
            CourtCase c = cases[_index];
            CivilianProfile civ = _db.GetById(c.CivilianId);
            Game.DisplayHelp("BCJF Court [" + (_index + 1) + "/" + cases.Count + "]\n" +
                (civ != null ? civ.FullName : c.CivilianId) + " | " + c.Status + " | " + c.Verdict + "\n" +
                "Judge: " + Safe(c.JudgeName, "Not assigned") + " | Hearing: " + Safe(c.CourtDateText, "Pending") + "\n" +
                "Plea: " + Safe(c.Plea, "Pending") + " | Bail: $" + c.BailAmount + " " + Safe(c.BailStatus, "Pending") + "\n" +
                "Fine: $" + c.Fine + " | Jail Days: " + c.JailDays + " | License: " + Safe(c.LicenseAction, "None") + "\n" +
                "Appeal: " + Safe(c.AppealStatus, "None") + " | Continuances: " + c.Continuances + "\n" +
                "UP/DOWN = select | ENTER = details | Backspace = close");
            if (Game.IsKeyDown(ParseKey(_settings.Keybinds.CourtDetails, Keys.Return)) && _debounce == 0)
            {
                _debounce = 25;
                Game.DisplayNotification("~b~BCJF Court Case~s~\n" + (civ != null ? civ.FullName : c.CivilianId) + "\nJudge: " + Safe(c.JudgeName, "Not assigned") + "\nStatus: " + c.Status + " | Verdict: " + Safe(c.Verdict, "Pending") + "\nCharges: " + (c.ArrestReport != null ? c.ArrestReport.Charges.Count.ToString() : "0") + "\nNotes: " + Safe(c.JudgeNotes, "No notes"));
            }
            // Back is not debounced, so it closes the screen on the first call it is seen,
            // including the call that opened it.
            if (Game.IsKeyDown(ParseKey(_settings.Keybinds.MenuBack, Keys.Back))) { Close(); }
        }
        /// <summary>
        /// Key names are parsed case-insensitively. Any parse failure, including a null setting,
        /// falls back to the given default key.
        /// </summary>
        private Keys ParseKey(string value, Keys fallback) { try { return (Keys)Enum.Parse(typeof(Keys), value, true); } catch { return fallback; } }
        private string Safe(string value, string fallback) { return string.IsNullOrWhiteSpace(value) ? fallback : value; }
        private void Close() { _open = false; Game.IsPaused = false; _debounce = 25; }
    }
}
