/*
 * Holds one reviewed-document record for XmlSerializer, with each public field mapped to an XML
 * attribute of the same name. Every value stays a string, so the serializer copies text as is and
 * checks no format. An attribute missing from the input leaves its field null.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_FDOC_REVIEWED
    {
        [XmlAttribute]
        public string apartam;
        [XmlAttribute]
        public string arrival_date;
        [XmlAttribute]
        public string city;
        [XmlAttribute]
        public string date_sign;
        [XmlAttribute]
        public string delivery_date;
        [XmlAttribute]
        public string enotification;
        [XmlAttribute]
        public string house;
        /// <summary>
        /// passp_ser and passp_num are separate attributes, and nothing here joins or checks them.
        /// </summary>
        [XmlAttribute]
        public string passp_num;
        [XmlAttribute]
        public string passp_ser;
        [XmlAttribute]
        public string signer;
        [XmlAttribute]
        public string street;
        /// <summary>
        /// Dates here are strings, so any date format passes through without conversion.
        /// </summary>
        [XmlAttribute]
        public string surplus_doc_date;
        [XmlAttribute]
        public string surplus_doc_num;
        [XmlAttribute]
        public string uncredit_cashier;
        [XmlAttribute]
        public string uncredit_date;
        [XmlAttribute]
        public string warrant_date;
        [XmlAttribute]
        public string warrant_num;
        [XmlAttribute]
        public string warrant_type;
    }
}
