/*
 * Adds charges from the loaded charge catalog to the arrest report held in the shared session.
 * Open only writes a log line. AddCharge finds a group and an item by exact name and copies the
 * item's fine, sentence ranges and chance values into a new record. It then refreshes the report's
 * notes, officer id and notice-to-appear value from the session.
 */
using BCJusticeFramework.Services;
using System.Linq;

namespace BCJusticeFramework.UI
{
    public sealed class ArrestReportBuilder : BuilderMenuBase
    {
        private readonly XmlCatalogService _catalogs;

        public ArrestReportBuilder(BCJFLogger log, CCWSession session, XmlCatalogService catalogs)
            : base(log, session)
        {
            _catalogs = catalogs;
        }

        public override void Open()
        {
            Log.Info("Opening Arrest Report Builder from charges.xml.");
        }

        public void AddCharge(string groupName, string chargeName)
        {
            var group = _catalogs.Charges.Groups.FirstOrDefault(g => g.Name == groupName);
            var item = group?.Items.FirstOrDefault(i => i.Name == chargeName);
            // An unknown group or charge name adds nothing and leaves the report's other fields
            // unchanged.
            if (item == null) return;

            Session.ArrestReport.Charges.Add(new Models.ChargeRecord
            {
                Group = groupName,
                Name = item.Name,
                Fine = item.TotalFine,
                Traffic = item.Traffic,
                MinMonths = item.MinMonths,
                MaxMonths = item.MaxMonths,
                MinYears = item.MinYears,
                MaxYears = item.MaxYears,
                SuspensionChance = item.SuspensionChance,
                RevokeChance = item.RevokeChance,
                ProbationChance = item.ProbationChance
            });
            // Charge notes win whenever they are not null, even when empty.
            Session.ArrestReport.Notes = Session.ChargeNotes ?? Session.CCWNotes;
            Session.ArrestReport.OfficerId = Session.OfficerId;
            Session.ArrestReport.NoticeToAppear = Session.NoticeToAppear;
        }
    }
}
