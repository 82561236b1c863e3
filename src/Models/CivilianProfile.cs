/*
 * Holds one civilian's identity, supervision and custody flags, and every record list kept about
 * them; it is stored as one entry in CivilianDatabase.
 */
using System;
using System.Collections.Generic;

namespace BCJusticeFramework.Models
{
    [Serializable]
    public class CivilianProfile
    {
        public string Id;
        public string FirstName;
        public string LastName;
        public string Address;
        public string PhotoPath;
        public int Age;
        public int TimesStopped;
        public string ProbationReason;
        public string ParoleReason;
        public bool OnProbation;
        public bool OnParole;
        public bool InCustody;
        public string CustodyStatus;
        public string HoldingCellText;
        /// <summary>
        /// Get-only, so XmlSerializer does not write it. A null part concatenates as empty and Trim
        /// drops the leftover space, so FirstName "Sam" with a null LastName gives "Sam".
        /// </summary>
        public string FullName { get { return (FirstName + " " + LastName).Trim(); } }
        /// <summary>
        /// Lists start empty rather than null, so a new profile can be appended to without checks.
        /// </summary>
        public List<LicenseRecord> Licenses = new List<LicenseRecord>();
        public List<CitationRecord> Citations = new List<CitationRecord>();
        public List<WarningRecord> Warnings = new List<WarningRecord>();
        public List<ArrestRecord> Arrests = new List<ArrestRecord>();
        public List<EvidenceRecord> Evidence = new List<EvidenceRecord>();
        public List<WarrantRecord> Warrants = new List<WarrantRecord>();
        public List<CourtCase> CourtCases = new List<CourtCase>();
        public List<TrafficStopRecord> StopHistory = new List<TrafficStopRecord>();
    }
}
