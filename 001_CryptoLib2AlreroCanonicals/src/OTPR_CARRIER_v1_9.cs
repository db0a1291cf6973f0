using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2 {
    /// <summary>
    /// Информация о перевозчике
    /// </summary>
    [XmlRoot("CARRIER")]
    public class OTPR_CARRIER_v1_9 : BaseOTPRTag_v1_9 {
        /// <summary>
        /// Код второго main'a (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string esr_in;//XmlAttribute
        /// <summary>
        /// Наименование въездной дороги (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string esr_name_in;//XmlAttribute
        /// <summary>
        /// Наименование исходящей дороги (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string esr_name_out;//XmlAttribute
        /// <summary>
        /// Код первого main'a (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string esr_out;//XmlAttribute
        /// <summary>
        /// Код дороги (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string kod;//XmlAttribute
        /// <summary>
        /// Наименование дороги (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string name;//XmlAttribute
        /// <summary>
        /// Номер участка (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string sector_num;//XmlAttribute
        /// <summary>
        /// Код второго main'a (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string zd_kod_in;//XmlAttribute
        /// <summary>
        /// Код первого main'a (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string zd_kod_out;//XmlAttribute
    }
}
