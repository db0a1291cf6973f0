/*
 * Maps the OTPRDP element: seven string attributes plus repeated JOINT children and an optional
 * OTPRDP_LOC child. IsEmpty reports whether the attributes carry any data.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    [XmlRoot("OTPRDP")]
    public class OTPR_DP_v1_9 : BaseOTPRTag_v1_9
    {
        /// <summary>
        /// Each JOINT is a direct child element with no wrapper element around the list.
        /// </summary>
        [XmlElement("JOINT")]
        public List<OTPR_JOINT_v1_9> JOINTS;

        [XmlElement("OTPRDP_LOC")]
        public OTPR_DP_LOC_v1_9 LOCALIZATION;

        [XmlAttribute]
        public string admin_otpr;

        [XmlAttribute]
        public string nom_osn_doc;

        [XmlAttribute]
        public string ser_osn_doc;

        [XmlAttribute]
        public string stn_name_otpr;

        [XmlAttribute]
        public string stn_otpr;

        [XmlAttribute]
        public string zd_nazn;

        [XmlAttribute]
        public string zd_otpr;

        /// <summary>
        /// Treats null and "" alike, so stn_otpr="" still counts as empty. JOINTS and LOCALIZATION
        /// are not inspected, so a block holding only joints reports true.
        /// </summary>
        public bool IsEmpty()
        {
            return (admin_otpr == null || admin_otpr.Length == 0)  &&
                   (stn_otpr == null || stn_otpr.Length == 0) && 
                   (zd_nazn == null || zd_nazn.Length == 0) && 
                   (zd_otpr == null || zd_otpr.Length == 0) &&
                   (stn_name_otpr == null || stn_name_otpr.Length == 0) &&
                   (nom_osn_doc == null || nom_osn_doc.Length == 0) &&
                   (ser_osn_doc == null || ser_osn_doc.Length == 0);
        }
    }
}
