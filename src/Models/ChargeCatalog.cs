/*
 * Maps charges.xml onto named charge groups whose charges carry, as attributes, a fine, odds of
 * licence suspension, revocation and probation, and jail-time ranges. XmlSerializer fills these
 * public fields by attribute name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BCJusticeFramework.Models
{
    [XmlRoot("BCJFCharges")]
    public class ChargeCatalog
    {
        [XmlElement("ChargeGroup")]
        public List<ChargeGroup> Groups = new List<ChargeGroup>();
    }

    public class ChargeGroup
    {
        [XmlAttribute("name")]
        public string Name;

        [XmlElement("Charge")]
        public List<ChargeItem> Items = new List<ChargeItem>();
    }

    public class ChargeItem
    {
        [XmlAttribute("name")] public string Name;
        [XmlAttribute("traffic")] public bool Traffic;
        [XmlAttribute("fine")] public int Fine;
        [XmlAttribute("fine_k")] public int FineK;
        [XmlAttribute("susp_chance")] public int SuspensionChance;
        [XmlAttribute("min_susp")] public int MinSuspension;
        [XmlAttribute("max_susp")] public int MaxSuspension;
        [XmlAttribute("revoke_chance")] public int RevokeChance;
        [XmlAttribute("probation_chance")] public int ProbationChance;
        [XmlAttribute("min_months")] public int MinMonths;
        [XmlAttribute("max_months")] public int MaxMonths;
        [XmlAttribute("min_years")] public int MinYears;
        [XmlAttribute("max_years")] public int MaxYears;

        /// <summary>
        /// An explicit fine wins; otherwise fine_k counts thousands, and an absent attribute reads
        /// as 0. Example: fine=0, fine_k=5 gives 5000, while fine=250, fine_k=5 gives 250.
        /// </summary>
        public int TotalFine { get { return Fine > 0 ? Fine : FineK * 1000; } }
    }
}
