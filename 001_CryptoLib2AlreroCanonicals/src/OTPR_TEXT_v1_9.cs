/*
 * Maps the TEXT element onto thirty string attributes, covering cargo names and marks, permit,
 * contract, loader, payer and note texts. All values stay raw strings. IsEmpty tests most of these
 * fields, but not every one, against null so the caller can drop a block that is blank.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// This root name is used only for standalone serialization; under OTPR the parent's
    /// XmlElement("TEXT") names the element.
    /// </summary>
    [XmlRoot("TEXT")]
    public class OTPR_TEXT_v1_9: BaseOTPRTag_v1_9
    {
        [XmlAttribute]
        public string branch;

        [XmlAttribute]
        public string calc_reason;

        [XmlAttribute]
        public string carrier_from;

        [XmlAttribute]
        public string create_place;

        [XmlAttribute]
        public string create_place_de;

        [XmlAttribute]
        public string date_permit;

        [XmlAttribute]
        public string doc_grot;

        [XmlAttribute]
        public string loader_fio;

        [XmlAttribute]
        public string loader_position;

        [XmlAttribute]
        public string marks;

        [XmlAttribute]
        public string marks_gr;

        [XmlAttribute]
        public string mount_chapter;

        [XmlAttribute]
        public string mount_para;

        [XmlAttribute]
        public string name_gr;

        [XmlAttribute]
        public string name_tov;

        [XmlAttribute]
        public string nom_dog;

        [XmlAttribute]
        public string nom_gr;

        [XmlAttribute]
        public string nom_permit;

        [XmlAttribute]
        public string ot_tam;

        /// <summary>
        /// outside_payer_code and outside_payer_name are both left out of IsEmpty, so a TEXT block
        /// holding only payer data reports empty.
        /// </summary>
        [XmlAttribute]
        public string outside_payer_code;

        [XmlAttribute]
        public string outside_payer_name;

        [XmlAttribute]
        public string rw_mark;

        [XmlAttribute]
        public string rw_note;

        [XmlAttribute]
        public string rwc_doc_name;

        [XmlAttribute]
        public string sender_note;

        [XmlAttribute]
        public string sing;

        [XmlAttribute]
        public string stn_accum;

        [XmlAttribute]
        public string stn_name_accum;

        [XmlAttribute]
        public string trans_plan;

        [XmlAttribute]
        public string zayava;

        /// <summary>
        /// Returns true when the twenty-eight tested attributes are all null; an empty string
        /// counts as a value, so marks="" makes it false.
        /// </summary>
        public bool IsEmpty()
        {
            // The checks run in their own order rather than declaration order; that has no effect,
            // because every term is a plain null comparison.
            return branch == null &&
                   carrier_from == null &&
                   create_place == null &&
                   create_place_de == null &&
                   date_permit == null &&
                   doc_grot == null &&
                   loader_fio == null &&
                   loader_position == null &&
                   name_gr == null &&
                   name_tov == null &&
                   nom_dog == null &&
                   nom_gr == null &&
                   marks == null &&
                   marks_gr == null &&
                   mount_para == null &&
                   mount_chapter == null &&
                   nom_permit == null &&
                   rw_mark == null &&
                   rw_note == null &&
                   rwc_doc_name == null &&
                   sender_note == null &&
                   sing == null &&
                   stn_accum == null &&
                   stn_name_accum == null &&
                   zayava == null &&
                   ot_tam == null &&
                   trans_plan == null &&
                   calc_reason == null;
        }
    }
}
