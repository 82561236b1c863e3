using BCJusticeFramework.Models;

namespace BCJusticeFramework.Services
{
    public sealed class EvidenceService
    {
        private readonly DatabaseService _db;

        public EvidenceService(DatabaseService db)
        {
            _db = db;
        }

        /// <summary>
        /// A null civilian is ignored; each added record counts as one collected evidence item for
        /// the officer.
        /// </summary>
        public void AddEvidence(CivilianProfile civ, string type, string result, string officerId)
        {
            if (civ == null) return;
            civ.Evidence.Add(new EvidenceRecord { Type = type, Result = result, OfficerId = officerId, Source = "Player Investigation" });
            _db.IncrementOfficerActivity(officerId, 0, 0, 1);
            _db.MarkDirty();
        }
    }
}
