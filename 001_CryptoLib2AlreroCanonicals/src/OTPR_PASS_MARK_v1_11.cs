using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>Отметка о фактическом прохождении перевозки (ЖР)</summary>
    [XmlRoot("PASS_MARK")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PASS_MARK_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Код перевозчика</summary>
        [XmlAttribute] public string carrier_kod;
        /// <summary>Название организации - перевозчик</summary>
        [XmlAttribute] public string carrier_name;
        /// <summary>Код ESR ближайшей от границы станции</summary>
        [XmlAttribute] public string esr;
        /// <summary>Название ESR ближайшей от границы станции</summary>
        [XmlAttribute] public string esr_name;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f1;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f2;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f3;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f4;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f5;
        /// <summary>Дата и время передачи вагонов</summary>
        [XmlAttribute] public string pass_date;
        /// <summary>Код железной дороги</summary>
        [XmlAttribute] public string zd_kod;

        /// <summary>Проверка пустых атрибутов</summary>
        public bool IsEmpty()
        {
            // The reserve attributes f1 to f5 are not checked. A mark that carries only reserve
            // values still counts as empty, and only null counts as unset.
            return esr == null &&
                esr_name == null &&
                zd_kod == null &&
                carrier_kod == null &&
                carrier_name == null &&
                pass_date == null;
        }
    }
}
