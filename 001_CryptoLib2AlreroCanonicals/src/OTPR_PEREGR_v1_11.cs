using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>Перегрузки вагонов</summary>
    [XmlRoot("PEREGR_V")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PEREGR_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Код ESR станции перегрузки</summary>
        [XmlAttribute] public string esr_per;
        /// <summary>Количество готовой продукции в местах</summary>
        [XmlAttribute] public string kol_devices;
        /// <summary>Количество пакетов</summary>
        [XmlAttribute] public string kol_packet;
        /// <summary>Количество мест</summary>
        [XmlAttribute] public string kol_pac;
        /// <summary>Номер перегрузки</summary>
        [XmlAttribute] public string nom_pereg;
        /// <summary>Масса</summary>
        [XmlAttribute] public string vesg;
    }
}
