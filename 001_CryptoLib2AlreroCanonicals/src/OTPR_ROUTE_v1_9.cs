/*
 * Maps a ROUTE element with nine string attributes, a list of JOINT children, one PEREADR_INFO
 * child and one ROUTE_LOC child.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot("ROUTE")]
    public class OTPR_ROUTE_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string index;

        [XmlAttribute] public string name_from;

        [XmlAttribute] public string name_to;

        [XmlAttribute] public string rw_from;

        [XmlAttribute] public string rw_to;

        [XmlAttribute] public string stn_from;

        [XmlAttribute] public string stn_to;

        [XmlAttribute] public string zd_nazn;

        [XmlAttribute] public string zd_otpr;

        /// <summary>
        /// Joints serialize as repeated JOINT elements in list order, while PEREADR_INFO and
        /// ROUTE_LOC are single children.
        /// </summary>
        [XmlElement("JOINT")] public List<OTPR_JOINT_v1_9> JOINTS;

        [XmlElement("PEREADR_INFO")] public OTPR_PEREADR_INFO_v1_9 PEREADR_INFO;

        [XmlElement("ROUTE_LOC")] public OTPR_ROUTE_LOC_v1_9 LOCALIZATION;
    }
}
