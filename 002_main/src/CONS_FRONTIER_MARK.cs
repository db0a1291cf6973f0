/*
 * Holds a frontier mark as seven string fields that XmlSerializer maps to XML attributes of the
 * same name. IsEmpty reports whether none of them was set.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_FRONTIER_MARK
    {
        [XmlAttribute]
        public string carrier_code;
        [XmlAttribute]
        public string carrier_name;
        [XmlAttribute]
        public string cross_date;
        [XmlAttribute]
        public string direction;
        [XmlAttribute]
        public string esr;
        [XmlAttribute]
        public string esr_name;
        [XmlAttribute]
        public string rw_smgs;

        /// <summary>
        /// Returns true only when all seven fields are null. For example, a mark with just esr set
        /// returns false.
        /// </summary>
        public bool IsEmpty()
        {
            if (
                (this.carrier_code == null) &&
                (this.carrier_name == null) &&
                (this.cross_date == null) &&
                (this.direction == null) &&
                (this.esr == null) &&
                (this.esr_name == null) &&
                (this.rw_smgs == null)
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
