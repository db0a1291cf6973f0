/*
 * Describes one container. Its own string fields become XML attributes, while its cargo, payment
 * and seal entries become repeated child elements named CARGO, PAYMENT and SEAL.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_CONTAINER
    {
        [XmlAttribute]
        public string cim_size_type;
        [XmlAttribute]
        public string cont_cnt_by_sender;
        [XmlAttribute]
        public string cont_cnt_by_uz;
        [XmlAttribute]
        public string cont_num;
        [XmlAttribute]
        public string excise_date;
        [XmlAttribute]
        public string excise_edrpou;
        [XmlAttribute]
        public string excise_num;
        [XmlAttribute]
        public string feature;
        [XmlAttribute]
        public string info;
        [XmlAttribute]
        public string max_weight;
        [XmlAttribute]
        public string property;
        [XmlAttribute]
        public string rw_owner;
        [XmlAttribute]
        public string size_type;
        [XmlAttribute]
        public string size_type_code;
        [XmlAttribute]
        public string tare;
        [XmlAttribute]
        public string wagon_num;
        [XmlAttribute]
        public string wagon_rld_num;
        /// <summary>
        /// With [XmlElement] on a list, each item is written as a CARGO element placed directly
        /// under the container, with no wrapping collection element. The same holds for PAYMENTS
        /// and SEALS below, so the element names given here must match the XML exactly.
        /// </summary>
        [XmlElement("CARGO")]
        public List<CONS_CARGO> CARGOS;
        [XmlElement("PAYMENT")]
        public List<CONS_PAYMENT> PAYMENTS;
        [XmlElement("SEAL")]
        public List<CONS_SEAL> SEALS;
    }
}
