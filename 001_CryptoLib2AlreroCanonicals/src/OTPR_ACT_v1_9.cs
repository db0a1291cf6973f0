/*
 * Maps one ACTS element of the document onto public string fields, one per XML attribute, so an
 * XmlSerializer reading or writing this type handles every value as plain text with no parsing or
 * validation. An attribute missing from the XML leaves its field null, and a null field is not
 * written back out. IsEmpty lets a caller tell whether a parsed act carries any data.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// The XmlRoot name applies only when this type is serialized as the root; inside OTPR the
    /// XmlElement name on the parent's ACTS field decides the element name.
    /// </summary>
    [XmlRoot("ACTS")]
    public class OTPR_ACT_v1_9: BaseOTPRTag_v1_9
    {
        /// <summary>
        /// Const fields are static, so XmlSerializer never writes them as attributes; nothing in
        /// this class reads these three values.
        /// </summary>
        public const string common_act = "common";

        public const string commercial_act = "commercial";

        public const string GY_23a_act = "GY-23a";


        [XmlAttribute]
        public string admin_akt;

        [XmlAttribute]
        public string carrier_kod;

        [XmlAttribute]
        public string carrier_name;

        [XmlAttribute]
        public string date_akt;

        [XmlAttribute]
        public string date_dved;

        [XmlAttribute]
        public string date_k;

        [XmlAttribute]
        public string date_n;

        [XmlAttribute]
        public string kod_prichina;

        [XmlAttribute]
        public string nom_akt;

        [XmlAttribute]
        public string nom_dved;

        [XmlAttribute]
        public string oper_date;

            [XmlAttribute]
        public string place;

        [XmlAttribute]
        public string place_de;

        [XmlAttribute]
        public string prichina_akt;

        [XmlAttribute]
        public string responsible_person;

        [XmlAttribute]
        public string ser_dved;

        [XmlAttribute]
        public string stn_akt;

        [XmlAttribute]
        public string stn_name_akt;

        [XmlAttribute]
        public string type;
        
        [XmlAttribute]
        public string vagon_nom;

        [XmlAttribute]
        public string zd_kod;

        /// <summary>
        /// Returns true only when every listed attribute is null; an empty string counts as
        /// present, so date_akt="" makes the result false. responsible_person is not among the
        /// fields tested, so an act holding only that attribute still counts as empty.
        /// </summary>
        public bool IsEmpty()
        {
            return  carrier_kod == null &&  
                    carrier_name == null && 
                    date_akt == null && 
                    date_dved == null && 
                    date_k == null && 
                    date_n == null && 
                    admin_akt == null && 
                    stn_akt == null && 
                    stn_name_akt == null && 
                    kod_prichina == null && 
                    nom_akt == null && 
                    nom_dved == null && 
                    oper_date == null && 
                    place == null && 
                    place_de == null && 
                    prichina_akt == null &&
                    ser_dved == null && 
                    type == null && 
                    vagon_nom == null && 
                    zd_kod == null;
        }
    }
}
