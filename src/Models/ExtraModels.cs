/*
 * Defines the officer profile and the smaller record types for licences, evidence, traffic stops
 * and jail cells. All of them are plain public fields that XmlSerializer writes into the database
 * files.
 */
using System;
using System.Collections.Generic;

namespace BCJusticeFramework.Models
{
    [Serializable]
    public class OfficerProfile
    {
        public string Id;
        public string FirstName;
        public string LastName;
        public string Rank;
        public string Department;
        public string Division;
        public string Callsign;
        public string PreferredTitle;
        public int CitationsIssued;
        public int WarningsIssued;
        public int ArrestsMade;
        public int CasesSubmitted;
        public int TrafficStopsCompleted;
        public int PrisonersBooked;
        public int EvidenceCollected;
        public int PrisonTransportsCompleted;
        public int XP;
        public int PerformancePoints;
        public string Status;
        public List<CareerLogRecord> CareerLog = new List<CareerLogRecord>();

        /// <summary>
        /// PreferredTitle wins when non-blank; otherwise it is rank and last name, trimmed so a
        /// missing part leaves no stray space. Example: Rank "Officer", LastName "Unit" and a blank
        /// title give "Officer Unit".
        /// </summary>
        public string DisplayName
        {
            get { return string.IsNullOrWhiteSpace(PreferredTitle) ? (Rank + " " + LastName).Trim() : PreferredTitle; }
        }
    }

    [Serializable]
    public class LicenseRecord
    {
        public string Type;
        public string Status;
        public DateTime IssueDate;
        public DateTime ExpirationDate;
    }

    [Serializable]
    public class EvidenceRecord
    {
        public string Type;
        public string Result;
        public string OfficerId;
        public string Source;
        public bool Processed;
        public DateTime ProcessedDate;
        public bool CourtReady;
        public string ChainOfCustodyStatus;
        /// <summary>
        /// Date, Started and Placed take DateTime.Now when constructed; on load, XmlSerializer
        /// overwrites them with the stored values.
        /// </summary>
        public DateTime Date = DateTime.Now;
    }

    [Serializable]
    public class TrafficStopRecord
    {
        public string OfficerId;
        public string StopType;
        public string Location;
        public string Outcome;
        public string Notes;
        /// <summary>
        /// Ended stays DateTime.MinValue until set.
        /// </summary>
        public DateTime Ended;
        public DateTime Started = DateTime.Now;
    }

    [Serializable]
    public class CellRecord
    {
        /// <summary>
        /// Looked up by DatabaseService.GetCell; numbers 1 to 3 are seeded at load.
        /// </summary>
        public int CellNumber;
        public string CivilianId;
        public bool Occupied;
        /// <summary>
        /// Stays null unless set, so readers fall back to Occupied as one prisoner. It is not
        /// saved, because loading would turn a missing list into an empty one.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public List<string> CivilianIds;
        public DateTime ReleaseEligible;
        /// <summary>
        /// New cells start locked; DatabaseService.EnsureDefaultCells also sets this explicitly.
        /// </summary>
        public bool Locked = true;
        public DateTime Placed = DateTime.Now;
    }
}
