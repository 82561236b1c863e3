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
        /// <summary>
        /// Builds a new menu and adds it to the pool on every call; nothing opens when there is no
        /// player officer record.
        /// </summary>
        public void Open()
        {
            var op = _db.PlayerOfficer;
            if (op == null) return;
            UIMenu m = new UIMenu("Officer", "BCJF OFFICER PROFILE");
            _pool.Add(m);
            m.AddItem(new UIMenuItem("Name", op.DisplayName));
            m.AddItem(new UIMenuItem("Department", op.Department));
            m.AddItem(new UIMenuItem("Division", op.Division));
            m.AddItem(new UIMenuItem("Callsign", op.Callsign));
            // Counters are shown as they are stored on the officer record and are not recalculated
            // from records.
            m.AddItem(new UIMenuItem("Citations Issued", op.CitationsIssued.ToString()));
            m.AddItem(new UIMenuItem("Warnings Issued", op.WarningsIssued.ToString()));
            m.AddItem(new UIMenuItem("Arrests Made", op.ArrestsMade.ToString()));
            m.AddItem(new UIMenuItem("Cases Submitted", op.CasesSubmitted.ToString()));
            m.Visible = true;
        }
    }
}
