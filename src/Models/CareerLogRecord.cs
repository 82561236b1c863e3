/*
 * Serializable career log entry recording XP and performance changes, timestamped with local time
 * at creation.
 */
using System;

namespace BCJusticeFramework.Models
{
    [Serializable]
    public class CareerLogRecord
    {
        public string Type;
        public string Description;
        public int XPChange;
        public int PerformanceChange;
        public DateTime Date = DateTime.Now;
    }
}
