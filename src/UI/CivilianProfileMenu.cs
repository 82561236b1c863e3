/*
 * Builds a read-only RAGENativeUI menu showing a civilian's full record. Each Open creates a new
 * UIMenu, adds it to the pool given at construction and makes it visible. Identity fields come
 * first, then a gun-license line, then one section per record list. Each section is a header item
 * whose description gives the count, followed by one item per record.
 */
using System.Linq;
using BCJusticeFramework.Models;
using RAGENativeUI;
using RAGENativeUI.Elements;

namespace BCJusticeFramework.UI
{
    public sealed class CivilianProfileMenu
    {
        private readonly MenuPool _pool;
        public CivilianProfileMenu(MenuPool pool) { _pool = pool; }
        public void Open(CivilianProfile civ)
        {
            if (civ == null) return;
            UIMenu m = new UIMenu("Civilian", civ.FullName.ToUpper());
            _pool.Add(m);
            m.AddItem(new UIMenuItem("First Name", civ.FirstName));
            m.AddItem(new UIMenuItem("Last Name", civ.LastName));
            m.AddItem(new UIMenuItem("Age", civ.Age.ToString()));
            m.AddItem(new UIMenuItem("Address", civ.Address));
            m.AddItem(new UIMenuItem("Times Stopped", civ.TimesStopped.ToString()));
            // Probation and parole show the reason after "Yes - ", or "Reason not listed" when the
            // reason is null or whitespace.
            m.AddItem(new UIMenuItem("Probation", civ.OnProbation ? "Yes - " + Safe(civ.ProbationReason, "Reason not listed") : "No"));
            m.AddItem(new UIMenuItem("Parole", civ.OnParole ? "Yes - " + Safe(civ.ParoleReason, "Reason not listed") : "No"));
            // Picks the first license whose type contains "weapon", "firearm" or "concealed" in
            // any letter case. Licenses with a null type are skipped here but are still listed in
            // the licenses section below.
            LicenseRecord gunLicense = civ.Licenses.FirstOrDefault(l => l.Type != null && (l.Type.ToLower().Contains("weapon") || l.Type.ToLower().Contains("firearm") || l.Type.ToLower().Contains("concealed")));
            m.AddItem(new UIMenuItem("Gun License", gunLicense != null ? gunLicense.Type + " | " + gunLicense.Status + " | Expires " + gunLicense.ExpirationDate.ToShortDateString() : "No"));
            m.AddItem(new UIMenuItem("--- LICENSES ---", "All licenses, status, and expiration dates."));
            foreach (LicenseRecord l in civ.Licenses) m.AddItem(new UIMenuItem(l.Type, l.Status + " | Expires " + l.ExpirationDate.ToShortDateString()));
            m.AddItem(new UIMenuItem("--- WARRANTS ---", civ.Warrants.Count + " active/history warrant record(s)."));
            foreach (WarrantRecord w in civ.Warrants) m.AddItem(new UIMenuItem(w.Name, w.Reason + " | " + w.Status));
            m.AddItem(new UIMenuItem("--- CITATION HISTORY ---", civ.Citations.Count + " citation(s)."));
            // Fines get a "$" prefix and the default number format. Dates use ToShortDateString,
            // so their format follows the current culture.
            foreach (CitationRecord c in civ.Citations) m.AddItem(new UIMenuItem(c.Name, "$" + c.Fine + " | " + c.Date.ToShortDateString() + " | " + Safe(c.Notes, "No notes")));
            m.AddItem(new UIMenuItem("--- WARNING HISTORY ---", civ.Warnings.Count + " warning(s)."));
            foreach (WarningRecord w in civ.Warnings) m.AddItem(new UIMenuItem(w.Name, w.SourceType + " | " + w.Date.ToShortDateString() + " | " + Safe(w.Notes, "No notes")));
            m.AddItem(new UIMenuItem("--- ARREST REPORT HISTORY ---", civ.Arrests.Count + " arrest report(s)."));
            foreach (ArrestRecord a in civ.Arrests) m.AddItem(new UIMenuItem("Arrest Report", a.Charges.Count + " charge(s) | " + a.Date.ToShortDateString() + " | " + Safe(a.Notes, "No notes")));
            m.AddItem(new UIMenuItem("--- EVIDENCE ---", civ.Evidence.Count + " evidence record(s)."));
            foreach (EvidenceRecord e in civ.Evidence) m.AddItem(new UIMenuItem(e.Type, e.Result + " | " + e.Date.ToShortDateString() + " | Officer: " + e.OfficerId));
            m.AddItem(new UIMenuItem("--- COURT HISTORY ---", civ.CourtCases.Count + " case(s)."));
            // Court cases show their status in the title, and the verdict, judge, bail, jail days
            // and license action in the description. These fields get no Safe fallbacks, so null
            // values appear as empty text.
            foreach (CourtCase c in civ.CourtCases) m.AddItem(new UIMenuItem("Court: " + c.Status, c.Verdict + " | Judge: " + c.JudgeName + " | Bail: $" + c.BailAmount + " | Jail Days: " + c.JailDays + " | License: " + c.LicenseAction));
            m.Visible = true;
        }
        /// <summary>
        /// Replaces null, empty or whitespace text with the given fallback for display.
        /// </summary>
        private string Safe(string value, string fallback) { return string.IsNullOrWhiteSpace(value) ? fallback : value; }
    }
}
