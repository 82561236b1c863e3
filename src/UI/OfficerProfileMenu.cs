/*
 * Opens a new read-only RAGENativeUI menu with the player officer's name, department, division and
 * callsign, plus counts of citations, warnings, arrests and submitted cases. If the database has
 * no player officer, nothing is shown. Values are read when the menu is built and are not
 * refreshed while it stays open.
 */
using BCJusticeFramework.Core;
using BCJusticeFramework.Services;
using RAGENativeUI;
using RAGENativeUI.Elements;

namespace BCJusticeFramework.UI
{
    public sealed class OfficerProfileMenu
    {
        private readonly DatabaseService _db;
        private readonly MenuPool _pool;
        public OfficerProfileMenu(DatabaseService db, MenuPool pool) { _db = db; _pool = pool; }
        public void Open()
        {
            var officer = _db.PlayerOfficer;
            if (officer == null) return;
            UIMenu m = new UIMenu("Officer", "BCJF OFFICER PROFILE");
            _pool.Add(m);
            m.AddItem(new UIMenuItem("Name", officer.DisplayName));
            m.AddItem(new UIMenuItem("Department", officer.Department));
            m.AddItem(new UIMenuItem("Division", officer.Division));
            m.AddItem(new UIMenuItem("Callsign", officer.Callsign));
            m.AddItem(new UIMenuItem("Citations Issued", officer.CitationsIssued.ToString()));
            m.AddItem(new UIMenuItem("Warnings Issued", officer.WarningsIssued.ToString()));
            m.AddItem(new UIMenuItem("Arrests Made", officer.ArrestsMade.ToString()));
            m.AddItem(new UIMenuItem("Cases Submitted", officer.CasesSubmitted.ToString()));
            m.Visible = true;
        }
    }
}
