/*
 * Maps a JOINT element with seven string attributes and one optional JOINT_LOC child, which
 * carries a language and a station name.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("JOINT")]
    public class OTPR_JOINT_v1_9 : BaseOTPRTag_v1_9
    {
        #region Inner Classes
        #region Enums

        /// <summary>
        /// The direction field is a plain string, so the serializer neither checks nor converts its
        /// text against this enum.
        /// </summary>
        public enum JOINT_DIRECTION
        {
            LEAVE,
            ENTER
        }
        #endregion
        #endregion

        #region Fields
        [XmlAttribute] public string admin;
        [XmlAttribute] public string cross_time;
        [XmlAttribute] public string direction;
        [XmlAttribute] public string port_name;
        [XmlAttribute] public string stn;
        [XmlAttribute] public string stn_name;
        [XmlAttribute] public string zd_kod;

        /// <summary>
        /// A single field, not a list, so it holds at most one JOINT_LOC child.
        /// </summary>
        [XmlElement("JOINT_LOC")]
        public OTPR_JOINT_LOC_v1_9 LOCALIZATION;
        #endregion
    }

    [XmlRoot("JOINT_LOC")]
    public class OTPR_JOINT_LOC_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string lang;
        [XmlAttribute] public string stn_name;
    }
}
