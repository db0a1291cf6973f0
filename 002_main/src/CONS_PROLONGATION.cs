/*
 * Holds one prolongation record of a consignment as XML attributes, each kept as raw text exactly
 * as read, and offers a check for whether any attribute was set at all.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_PROLONGATION
    {
        [XmlAttribute]
        public string carrier_code;
        [XmlAttribute]
        public string carrier_name;
        [XmlAttribute]
        public string code;
        [XmlAttribute]
        public string date_from;
        [XmlAttribute]
        public string date_to;
        [XmlAttribute]
        public string esr;
        [XmlAttribute]
        public string esr_name;
        [XmlAttribute]
        public string rw_smgs;
        [XmlAttribute]
        public string type_pr;
        [XmlAttribute]
        public string user_reason_name;

        /// <summary>
        /// Returns true only when all ten fields are null; an attribute present with an empty value
        /// reads as an empty string, not null, and so makes the record non-empty.
        /// </summary>
        public bool IsEmpty()
        {
            if (
                (this.carrier_code == null) &&
                (this.carrier_name == null) &&
                (this.code == null) &&
                (this.date_from == null) &&
                (this.date_to == null) &&
                (this.esr == null) &&
                (this.esr_name == null) &&
                (this.rw_smgs == null) &&
                (this.type_pr == null) &&
                (this.user_reason_name == null)
            )
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
