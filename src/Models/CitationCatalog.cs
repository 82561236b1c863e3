/*
 * Maps citations.xml to named groups of citations, each with a name and a flat fine;
 * WarningCatalog reuses CitationGroup under another element name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BCJusticeFramework.Models
{
    [XmlRoot("BCJFCitations")]
    public class CitationCatalog
    {
        [XmlElement("CitationGroup")]
        public List<CitationGroup> Groups = new List<CitationGroup>();
    }

    public class CitationGroup
    {
        [XmlAttribute("name")]
        public string Name;

        [XmlElement("Citation")]
        public List<CitationItem> Items = new List<CitationItem>();
    }

    public class CitationItem
    {
        [XmlAttribute("name")]
        public string Name;

        /// <summary>
        /// An absent fine attribute deserializes as 0.
        /// </summary>
        [XmlAttribute("fine")]
        public int Fine;
    }
}
