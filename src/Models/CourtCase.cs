/*
 * Describes one court case linking a civilian to an officer, with plea, bail, verdict and sentence
 * fields stored in CourtDatabase.
 */
using System;

namespace BCJusticeFramework.Models
{
    [Serializable]
    public class CourtCase
    {
        public string Id;
        public string CivilianId;
        public string OfficerId;
        public string Status;
        public string Verdict;
        public string JudgeNotes;
        public string JudgeName;
        public string CourtDateText;
        public string Plea;
        public string PublicDefender;
        public string BailStatus;
        public string AppealStatus;
        public int BailAmount;
        public int Continuances;
        /// <summary>
        /// Serialized inside the court file, so after a reload it is an object separate from any
        /// arrest in the civilian file.
        /// </summary>
        public ArrestRecord ArrestReport;
        /// <summary>
        /// These dates stay DateTime.MinValue until set; only Created gets the construction time.
        /// </summary>
        public DateTime Finalized;
        public DateTime HearingDate;
        public DateTime SentenceStart;
        public DateTime ReleaseEligible;
        public int JailDays;
        public int Fine;
        public string LicenseAction;
        public DateTime Created = DateTime.Now;
    }
}
