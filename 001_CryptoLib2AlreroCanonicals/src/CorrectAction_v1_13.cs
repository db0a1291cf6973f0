/*
 * Abstract base for one correction step: a slash-separated target path and an optional payload tag
 * whose XML element name selects its concrete class. Subclasses implement Apply, which edits and
 * returns an XML document, and Clone. CorrectTarget turns the stored path into an XPath whose
 * every step carries the prefix "target", which Apply binds to the document's root namespace.
 */
using System;
using System.Xml;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    public abstract class CorrectAction_v1_13
    {
        private static string m_slash = "/";
        private static string m_slash_with_target = "/target:";

        /// <summary>
        /// The path is compared as a plain string elsewhere (in FindCorrespondedInsert and in the
        /// insert's root check), so two spellings of the same path are treated as different
        /// targets.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string target;

        /// <summary>
        /// Each entry ties one element name to one payload class. On read, the name picks the
        /// class; on write, the runtime class picks the name. XmlSerializer refuses to write a
        /// payload whose class is not listed here. DeleteAction accepts a null payload.
        /// </summary>
        [System.Xml.Serialization.XmlElement("REVIEWED", typeof(OTPR_FDOC_REVIEWED_v1_13))]
        [System.Xml.Serialization.XmlElement("FORWARD_SURPLUS", typeof(OTPR_VAGON_FORWARD_SURPLUS_v1_13))]
        [System.Xml.Serialization.XmlElement("JOINT_LOC", typeof(OTPR_JOINT_LOC_v1_13))]
        [System.Xml.Serialization.XmlElement("OTPRDP", typeof(OTPR_DP_v1_13))]
        [System.Xml.Serialization.XmlElement("OTPRDP_LOC", typeof(OTPR_DP_LOC_v1_13))]
        [System.Xml.Serialization.XmlElement("PAC", typeof(OTPR_PAC_v1_13))]
        [System.Xml.Serialization.XmlElement("PASS_MARK", typeof(OTPR_PASS_MARK_v1_13))]
        [System.Xml.Serialization.XmlElement("PAY", typeof(OTPR_PAY_v1_13))]
        [System.Xml.Serialization.XmlElement("PAY_K", typeof(OTPR_PAY_K_v1_13))]
        [System.Xml.Serialization.XmlElement("PAY_V", typeof(OTPR_PAY_V_v1_13))]
        [System.Xml.Serialization.XmlElement("PEREADR_INFO", typeof(OTPR_PEREADR_INFO_v1_13))]
        [System.Xml.Serialization.XmlElement("PROLONGATION", typeof(OTPR_PROLONGATION_v1_13))]
        [System.Xml.Serialization.XmlElement("ROUTE", typeof(OTPR_ROUTE_v1_13))]
        [System.Xml.Serialization.XmlElement("ROUTE_LOC", typeof(OTPR_ROUTE_LOC_v1_13))]
        [System.Xml.Serialization.XmlElement("RW_STAT", typeof(OTPR_RW_STATMENT_v1_13))]
        [System.Xml.Serialization.XmlElement("FORWARD_PAY", typeof(OTPR_FDOC_FORWARD_PAY_v1_13))]
        [System.Xml.Serialization.XmlElement("PL_LOC", typeof(OTPR_PL_LOC_v1_13))]
        [System.Xml.Serialization.XmlElement("REFUSE_EPD", typeof(OTPR_REFUSE_EPD_v1_13))]
        [System.Xml.Serialization.XmlElement("REISSUE_INFO", typeof(OTPR_REISSUE_v1_13))]
        [System.Xml.Serialization.XmlElement("ZPU_K", typeof(OTPR_ZPU_K_v1_13))]
        [System.Xml.Serialization.XmlElement("ZPU_V", typeof(OTPR_ZPU_V_v1_13))]
        [System.Xml.Serialization.XmlElement("SCHEMA", typeof(OTPR_SCHEMA_v1_13))]
        [System.Xml.Serialization.XmlElement("SENDER_DOC", typeof(OTPR_SENDER_DOC_v1_13))]
        [System.Xml.Serialization.XmlElement("SEND_STAT", typeof(OTPR_SENDER_STATMENT_v1_13))]
        [System.Xml.Serialization.XmlElement("SPEC_COND", typeof(OTPR_SPEC_COND_v1_13))]
        [System.Xml.Serialization.XmlElement("SHTEMPEL", typeof(OTPR_SHTEMPEL_v1_13))]
        [System.Xml.Serialization.XmlElement("SURPLUS", typeof(OTPR_FDOC_SURPLUS_v1_13))]
        [System.Xml.Serialization.XmlElement("VAGON", typeof(OTPR_WAGON_v1_13))]
        [System.Xml.Serialization.XmlElement("TAKS", typeof(OTPR_TAKS_v1_13))]
        [System.Xml.Serialization.XmlElement("TEXT", typeof(OTPR_TEXT_v1_13))]
        [System.Xml.Serialization.XmlElement("TOOLS", typeof(OTPR_TOOLS_v1_13))]
        [System.Xml.Serialization.XmlElement("PEREGR_V", typeof(OTPR_PEREGR_v1_13))]
        [System.Xml.Serialization.XmlElement("PL", typeof(OTPR_PL_v1_13))]
        [System.Xml.Serialization.XmlElement("OTPR", typeof(OTPR_v1_13))]
        [System.Xml.Serialization.XmlElement("FRONTIER_MARK", typeof(OTPR_FRONTIER_MARK_v1_13))]
        [System.Xml.Serialization.XmlElement("ACTS", typeof(OTPR_ACT_v1_13))]
        [System.Xml.Serialization.XmlElement("CARRIER", typeof(OTPR_CARRIER_v1_13))]
        [System.Xml.Serialization.XmlElement("CLIENT", typeof(OTPR_CLIENT_v1_13))]
        [System.Xml.Serialization.XmlElement("CLIENT_LOC", typeof(OTPR_CLIENT_LOC_v1_13))]
        [System.Xml.Serialization.XmlElement("CONT", typeof(OTPR_CONTAINER_v1_13))]
        [System.Xml.Serialization.XmlElement("COM_COND", typeof(OTPR_COMMERCIAL_CONDITION_v1_13))]
        [System.Xml.Serialization.XmlElement("COLLECT_K", typeof(OTPR_COLLECT_K_v1_13))]
        [System.Xml.Serialization.XmlElement("COLLECT_V", typeof(OTPR_COLLECT_V_v1_13))]
        [System.Xml.Serialization.XmlElement("CIM_INFO", typeof(OTPR_CIM_INFO_v1_13))]
        [System.Xml.Serialization.XmlElement("JOINT", typeof(OTPR_JOINT_v1_13))]
        [System.Xml.Serialization.XmlElement("EORDER", typeof(OTPR_EORDER_v1_13))]
        [System.Xml.Serialization.XmlElement("FORWARD_DOC", typeof(OTPR_VAGON_FORWARD_DOC_v1_13))]
        public BaseOTPRTag_v1_13 data;

        /// <summary>
        /// Implementations edit the given document in place and return that same document.
        /// </summary>
        internal abstract XmlDocument Apply(XmlDocument otpr);
        internal abstract CorrectAction_v1_13 Clone();
        /// <summary>
        /// For example, "OTPR/VAGON" becomes "target:OTPR/target:VAGON". The prefix is needed
        /// because an unprefixed XPath name matches only elements with no namespace, while the
        /// document's elements are in its default namespace.
        /// </summary>
        protected string CorrectTarget(string target)
        {
            return "target:" + target.Replace(m_slash, m_slash_with_target);
        }

    }
}
