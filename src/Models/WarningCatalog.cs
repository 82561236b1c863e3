/*
 * Maps warnings.xml by reusing the citation and charge group types under their own element names,
 * so warnings carry the same attributes as citations and charges.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BCJusticeFramework.Models
{
    [XmlRoot("BCJFWarnings")]
    public class WarningCatalog
    {
        [XmlElement("CitationWarningGroup")]
        public List<CitationGroup> CitationGroups = new List<CitationGroup>();

        [XmlElement("ChargeWarningGroup")]
        public List<ChargeGroup> ChargeGroups = new List<ChargeGroup>();
    }
}
