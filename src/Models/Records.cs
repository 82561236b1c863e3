/*
 * Defines the entries added to a civilian's history: citations, warnings, arrests with their
 * charges, and warrants, each stamped with its creation time.
 */
using System;
using System.Collections.Generic;

namespace BCJusticeFramework.Models
{
    [Serializable]
    public class CitationRecord
    {
        public string Name;
        public string Group;
        public string Notes;
        public string OfficerId;
        public int Fine;
        public bool NoticeToAppear;
        public DateTime Date = DateTime.Now;
    }

    [Serializable]
    public class WarningRecord
    {
        public string Name;
        public string Group;
        public string SourceType;
        public string Notes;
        public string OfficerId;
        public bool NoticeToAppear;
        public DateTime Date = DateTime.Now;
    }

    [Serializable]
    public class ArrestRecord
    {
        public string Notes;
        public string OfficerId;
        public bool NoticeToAppear;
        /// <summary>
        /// Starts empty; CCWSubmissionService treats a non-empty list as an arrest and sends the
        /// report to court.
        /// </summary>
        public List<ChargeRecord> Charges = new List<ChargeRecord>();
        public DateTime Date = DateTime.Now;
    }

    /// <summary>
    /// Holds charge values like ChargeItem's, with one Fine in place of fine and fine_k and no
    /// suspension length range.
    /// </summary>
    [Serializable]
    public class ChargeRecord
    {
        public string Name;
        public string Group;
        public int Fine;
        public bool Traffic;
        public int MinMonths;
        public int MaxMonths;
        public int MinYears;
        public int MaxYears;
        public int SuspensionChance;
        public int RevokeChance;
        public int ProbationChance;
    }

    [Serializable]
    public class WarrantRecord
    {
        public string Name;
        public string Reason;
        public string Status;
        public DateTime Issued = DateTime.Now;
    }
}
