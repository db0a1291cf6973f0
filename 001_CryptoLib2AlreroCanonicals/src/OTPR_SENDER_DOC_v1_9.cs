/*
 * Maps a SENDER_DOC element of eight string attributes and offers three constructors. The first is
 * empty for the serializer, the second sets id and description, and the third sets all eight
 * fields.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("SENDER_DOC")]
    public class OTPR_SENDER_DOC_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string description;
        [XmlAttribute] public string doc_date;
        [XmlAttribute] public string doc_num;
        [XmlAttribute] public string doc_type;
        [XmlAttribute] public string doc_type_name;
        [XmlAttribute] public string id;
        [XmlAttribute] public string kod_zd_use;
        [XmlAttribute] public string kol;

        public OTPR_SENDER_DOC_v1_9()
        {
        }

        /// <summary>
        /// Leaves the other six fields null, so they are omitted as attributes when written.
        /// </summary>
        public OTPR_SENDER_DOC_v1_9(string _id, string _desc)
        {
            this.id = _id;
            this.description = _desc;
        }

        /// <summary>
        /// Takes _id first and _desc second even though description is declared first, so passing
        /// values in field order would swap them. The remaining six arguments follow declaration
        /// order.
        /// </summary>
        public OTPR_SENDER_DOC_v1_9(string _id, string _desc, string _doc_date, string _doc_num
                                  , string _doc_type, string _doc_type_name, string _kod_zd_use, string _kol)
        {
            this.id = _id;
            this.description = _desc;
            this.doc_date = _doc_date;
            this.doc_num = _doc_num;
            this.doc_type = _doc_type;
            this.doc_type_name = _doc_type_name;
            this.kod_zd_use = _kod_zd_use;
            this.kol = _kol;
        }
    }
}
