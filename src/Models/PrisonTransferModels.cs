/*
 * Serializable records for one prisoner's custody state and for a bus transfer batch, which refers
 * to prisoners by civilian ID strings rather than object references.
 */
using System;
using System.Collections.Generic;

namespace BCJusticeFramework.Models
{
    [Serializable]
    public class PrisonerCustodyRecord
    {
        public string Id;
        public string CivilianId;
        public string CivilianName;
        public string ArrestingOfficerId;
        public int HoldingCell;
        public bool FriskCompleted;
        public bool EvidenceSubmitted;
        public bool TransferReady;
        public bool Transferred;
        /// <summary>
        /// Booked, TransferScheduled and TransferredDate stay DateTime.MinValue until assigned,
        /// whereas Arrested defaults to local creation time.
        /// </summary>
        public DateTime Booked;
        public DateTime TransferScheduled;
        public DateTime TransferredDate;
        public string Status = "In Holding";
        public string RiskLevel = "Normal";
        public DateTime Arrested = DateTime.Now;
    }

    [Serializable]
    public class PrisonTransferRecord
    {
        public string Id;
        public int BusNumber;
        public bool PlayerDriving;
        public DateTime Created = DateTime.Now;
        public string Status = "Queued";
        /// <summary>
        /// Starts as an empty list so callers can add IDs without a null check; nothing here
        /// rejects duplicates.
        /// </summary>
        public List<string> CivilianIds = new List<string>();
    }
}
