/*
 * Serializable snapshot of an officer unit's identity, assignment and status as free-form strings,
 * with LastUpdated set to local time at creation.
 */
using System;

namespace BCJusticeFramework.Models
{
    [Serializable]
    public class OfficerUnitRecord
    {
        public string Id;
        public string FirstName;
        public string LastName;
        public string Rank;
        public string Department;
        public string Division;
        public string Callsign;
        public string TeamId;
        public string Status;
        public string LastKnownLocation;
        public DateTime LastUpdated = DateTime.Now;
    }
}
