/*
 * Maps one sender document to XML attributes, with constructors that fill growing subsets of its
 * fields; the parameterless one lets XmlSerializer create instances while reading.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_SENDER_DOC
    {
        [XmlAttribute]
        public string description;
        [XmlAttribute]
        public string doc_count;
        [XmlAttribute]
        public string doc_date;
        [XmlAttribute]
        public string doc_num;
        [XmlAttribute]
        public string doc_type;
        [XmlAttribute]
        public string doc_type_name;
        [XmlAttribute]
        public string id;
        [XmlAttribute]
        public string rw_smgs;

        public CONS_SENDER_DOC() { }

        /// <summary>
        /// Sets only id and description; every other field stays null, and null string attributes
        /// are left out when serialized.
        /// </summary>
        public CONS_SENDER_DOC(string _id, string _description)
        {
            this.id = _id;
            this.description = _description;
        }

        /// <summary>
        /// Adds doc_count and rw_smgs to the two-argument form; the date, number and type fields
        /// stay null.
        /// </summary>
        public CONS_SENDER_DOC(string _id, string _description, string _doc_count, string _rw_smgs)
        {
            this.id = _id;
            this.description = _description;
            this.doc_count = _doc_count;
            this.rw_smgs = _rw_smgs;
        }

        /// <summary>
        /// Fills every field; arguments map by position, so doc_date must come before doc_num.
        /// </summary>
        public CONS_SENDER_DOC(string _id, string _description, string _doc_count, string _doc_date, string _doc_num, string _doc_type, string _doc_type_name, string _rw_smgs)
        {
            this.id = _id;
            this.description = _description;
            this.doc_count = _doc_count;
            this.doc_date = _doc_date;
            this.doc_num = _doc_num;
            this.doc_type = _doc_type;
            this.doc_type_name = _doc_type_name;
            this.rw_smgs = _rw_smgs;
        }
    }
}
