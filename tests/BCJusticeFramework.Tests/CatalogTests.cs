/*
 * Starts the core in a fresh TestWorld and checks its citation, charge, warning and dialogue
 * catalogs. The first test pins the shipped defaults by group counts and by the first entry of
 * each catalog. The second writes replacement XML into Config before StartCore, because the
 * catalogs are read at startup. It expects a valid edit to replace the default and a truncated
 * file to give an empty catalog plus an on-screen load error.
 */
using System.Linq;
using BCJusticeFramework.Models;
using Xunit;

namespace BCJusticeFramework.Tests
{
    public class CatalogTests
    {
        [Fact]
        public void DefaultCatalogsLoadWithTheirGroupsAndItems()
        {
            using (TestWorld world = new TestWorld())
            {
                var catalogs = world.StartCore().Catalogs;

                Assert.Equal(13, catalogs.Citations.Groups.Count);
                CitationItem first = catalogs.Citations.Groups[0].Items[0];
                Assert.Equal("Speeding", catalogs.Citations.Groups[0].Name);
                Assert.Equal("Speeding (Neighborhood 35-39 mph)", first.Name);
                Assert.Equal(150, first.Fine);

                Assert.Equal(9, catalogs.Charges.Groups.Count);
                ChargeItem dui = catalogs.Charges.Groups[0].Items[0];
                Assert.Equal("Driving Under the Influence", dui.Name);
                Assert.True(dui.Traffic);
                Assert.Equal(1500, dui.TotalFine);
                Assert.Equal(50, dui.SuspensionChance);
                // Vehicular Assault is found by name across all groups, so moving it to another
                // group does not break the check.
                ChargeItem assault = catalogs.Charges.Groups.SelectMany(g => g.Items).Single(i => i.Name == "Vehicular Assault");
                Assert.Equal(5000, assault.TotalFine);
                Assert.Equal(5, assault.MaxYears);

                Assert.Equal(13, catalogs.Warnings.CitationGroups.Count);
                Assert.Equal(9, catalogs.Warnings.ChargeGroups.Count);
                Assert.Equal("Warning - Speeding (Neighborhood 35-39 mph)", catalogs.Warnings.CitationGroups[0].Items[0].Name);

                Assert.Equal(9, catalogs.Dialogue.Categories.Count);
                DialogueQuestion question = catalogs.Dialogue.Categories[0].Questions[0];
                Assert.Equal("Hello, do you know why I stopped you today?", question.Text);
                Assert.Equal(5, question.Responses.Count);
            }
        }

        [Fact]
        public void EditedCatalogIsKeptAndBrokenOneLoadsEmpty()
        {
            using (TestWorld world = new TestWorld())
            {
                // The charge gives fine="0" and fine_k="2", and the expected TotalFine of 2000
                // comes from these two values.
                world.Write("<BCJFCharges><ChargeGroup name=\"Own\"><Charge name=\"Loitering\" fine=\"0\" fine_k=\"2\"/></ChargeGroup></BCJFCharges>", "Config", "charges.xml");
                // The citation file is cut off mid-element, so it cannot parse.
                world.Write("<BCJFCitations><CitationGroup", "Config", "citations.xml");

                var catalogs = world.StartCore().Catalogs;

                Assert.Equal("Loitering", catalogs.Charges.Groups.Single().Items.Single().Name);
                Assert.Equal(2000, catalogs.Charges.Groups[0].Items[0].TotalFine);
                Assert.Empty(catalogs.Citations.Groups);
                Assert.Contains("XML load failed for", world.Screen);
                // The warnings catalog still reports 13 citation groups although citations.xml
                // failed to load.
                Assert.Equal(13, catalogs.Warnings.CitationGroups.Count);
            }
        }
    }
}
