/*
 * Records one evidence item on a civilian, raises the evidence event and credits the officer with
 * one collected item; a null civilian is ignored and nothing is counted.
 */
using BCJusticeFramework.Integration;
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

        public void AddEvidence(CivilianProfile civ, string type, string result, string officerId)
        {
            if (civ == null) return;
            // Source is always "Player Investigation" for records made here.
            EvidenceRecord record = new EvidenceRecord { Type = type, Result = result, OfficerId = officerId, Source = "Player Investigation" };
            civ.Evidence.Add(record);
            BCJFApi.RaiseEvidenceCollected(civ, record);
            _db.IncrementOfficerActivity(officerId, 0, 0, 1);
            _db.MarkDirty();
        }
    }
}
