/*
 * Holds one recipient record as fifteen public string fields, each written and read by
 * XmlSerializer as an XML attribute with the field's own name. IsEmpty lets a caller tell whether
 * any of those attributes carried a value.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_CARGO_RECIPIENT
    {
        /// <summary>
        /// A null field is left out when serializing, and a missing attribute leaves the field
        /// null. Values are kept as raw text with no checking.
        /// </summary>
        [XmlAttribute]
        public string apartment;
        [XmlAttribute]
        public string city;
        [XmlAttribute]
        public string date_strah_dog_recipient;
        [XmlAttribute]
        public string deliv_note;
        [XmlAttribute]
        public string house;
        [XmlAttribute]
        public string name;
        [XmlAttribute]
        public string name_komp_recipient;
        [XmlAttribute]
        public string nom_polis_recipient;
        [XmlAttribute]
        public string passp_num;
        [XmlAttribute]
        public string passp_ser;
        [XmlAttribute]
        public string strah_komp_recipient;
        [XmlAttribute]
        public string street;
        [XmlAttribute]
        public string use_recipient_warrant;
        [XmlAttribute]
        public string warrant_date;
        [XmlAttribute]
        public string warrant_num;

        /// <summary>
        /// Returns true only when every one of the fifteen fields is null. A single non-null value,
        /// however short, gives false; for example, an object with only city set returns false.
        /// </summary>
        public bool IsEmpty()
        {
            if (
                (this.apartment == null) &&
                (this.city == null) &&
                (this.date_strah_dog_recipient == null) &&
                (this.deliv_note == null) &&
                (this.house == null) &&
                (this.name == null) &&
                (this.name_komp_recipient == null) &&
                (this.nom_polis_recipient == null) &&
                (this.passp_num == null) &&
                (this.passp_ser == null) &&
                (this.strah_komp_recipient == null) &&
                (this.street == null) &&
                (this.use_recipient_warrant == null) &&
                (this.warrant_date == null) &&
                (this.warrant_num == null)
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
