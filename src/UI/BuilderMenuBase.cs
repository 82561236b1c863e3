/*
 * Holds the state of one citation, warning and arrest session, and the builders that add records
 * to it. Each builder is given a CCWSession and copies its officer id, notice-to-appear flag and
 * notes into each record at the moment the record is created. Open only logs, and records are
 * added through the builder methods.
 */
using System.Collections.Generic;
using System.Linq;
using BCJusticeFramework.Core;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;
using Rage;
using RAGENativeUI;
using RAGENativeUI.Elements;
using System.Windows.Forms;

namespace BCJusticeFramework.UI
{
    public abstract class BuilderMenuBase
    {
        protected readonly BCJFLogger Log;
        protected readonly CCWSession Session;
        protected BuilderMenuBase(BCJFLogger log, CCWSession session) { Log = log; Session = session; }
        public abstract void Open();
        public virtual void SubmitWholeSession() { Log.Info("CCW session submitted from " + GetType().Name); }
    }

    public sealed class CCWSession
    {
        public string CivilianId;
        public bool NoticeToAppear;
        public string CitationNotes;
        public string WarningNotes;
        public string ChargeNotes;
        public string CCWNotes;

        /// <summary>
        /// Pushes the flag to records already in the lists and to the arrest report. Records added
        /// later read the session flag when they are built.
        /// </summary>
        public void SyncNoticeToAppear(bool value)
        {
            NoticeToAppear = value;
            foreach (CitationRecord citation in Citations) citation.NoticeToAppear = value;
            foreach (WarningRecord warning in Warnings) warning.NoticeToAppear = value;
            ArrestReport.NoticeToAppear = value;
        }
        public string OfficerId = "PLAYER";
        public List<CitationRecord> Citations = new List<CitationRecord>();
        public List<WarningRecord> Warnings = new List<WarningRecord>();
        public ArrestRecord ArrestReport = new ArrestRecord();
    }

    public sealed class CitationBuilder : BuilderMenuBase
    {
        private readonly XmlCatalogService _catalogs;
        public CitationBuilder(BCJFLogger log, CCWSession session, XmlCatalogService catalogs) : base(log, session) { _catalogs = catalogs; }
        public override void Open() { Log.Info("Opening Citation Builder from citations.xml."); }
        public void AddCitation(string groupName, string citationName)
        {
            CitationGroup group = _catalogs.Citations.Groups.FirstOrDefault(g => g.Name == groupName);
            CitationItem item = group?.Items.FirstOrDefault(i => i.Name == citationName);
            if (item == null) return;
            // The note falls back to CCWNotes only when CitationNotes is null, so an empty string
            // is kept. The group and name must match catalog entries exactly, otherwise nothing is
            // added, and the fine always comes from the catalog.
            Session.Citations.Add(new CitationRecord { Group = groupName, Name = item.Name, Fine = item.Fine, Notes = Session.CitationNotes ?? Session.CCWNotes, NoticeToAppear = Session.NoticeToAppear, OfficerId = Session.OfficerId });
        }
    }

    public sealed class WarningBuilder : BuilderMenuBase
    {
        private readonly XmlCatalogService _catalogs;
        public WarningBuilder(BCJFLogger log, CCWSession session, XmlCatalogService catalogs) : base(log, session) { _catalogs = catalogs; }
        public override void Open() { Log.Info("Opening Warning Builder from warnings.xml."); }
        /// <summary>
        /// Unlike citations, warnings are not checked against any catalog, so any group and name
        /// are stored. SourceType records whether the warning came from a citation or a charge
        /// entry.
        /// </summary>
        public void AddCitationWarning(string group, string name) { Session.Warnings.Add(new WarningRecord { Group = group, Name = name, SourceType = "Citation", Notes = Session.WarningNotes ?? Session.CCWNotes, NoticeToAppear = Session.NoticeToAppear, OfficerId = Session.OfficerId }); }
        public void AddChargeWarning(string group, string name) { Session.Warnings.Add(new WarningRecord { Group = group, Name = name, SourceType = "Charge", Notes = Session.WarningNotes ?? Session.CCWNotes, NoticeToAppear = Session.NoticeToAppear, OfficerId = Session.OfficerId }); }
    }
}
