/*
 * Defines the four root objects that DatabaseService reads and writes, one XML file each. They
 * cover civilians, officers with units, court cases, and jail cells with custody and transfer
 * records. Each list starts empty, which is also what a missing or unreadable file becomes.
 */
using System;
using System.Collections.Generic;

namespace BCJusticeFramework.Models
{
    [Serializable]
    public class CivilianDatabase
    {
        public List<CivilianProfile> Civilians = new List<CivilianProfile>();
    }

    [Serializable]
    public class OfficerDatabase
    {
        public List<OfficerProfile> Officers = new List<OfficerProfile>();
        public List<OfficerUnitRecord> Units = new List<OfficerUnitRecord>();
    }

    [Serializable]
    public class CourtDatabase
    {
        public List<CourtCase> Cases = new List<CourtCase>();
    }

    [Serializable]
    public class JailDatabase
    {
        public List<CellRecord> Cells = new List<CellRecord>();
        public List<PrisonerCustodyRecord> Custody = new List<PrisonerCustodyRecord>();
        public List<PrisonTransferRecord> Transfers = new List<PrisonTransferRecord>();
    }
}
