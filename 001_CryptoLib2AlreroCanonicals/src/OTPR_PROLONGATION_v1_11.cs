using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>Продление</summary>
    [XmlRoot("PROLONGATION")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PROLONGATION_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Код перевозчика</summary>
        [XmlAttribute] public string carrier_kod;
        /// <summary>Перевозчик</summary>
        [XmlAttribute] public string carrier_name;
        /// <summary>Дата окончания задержки</summary>
        [XmlAttribute] public string date_end_delay;
        /// <summary>Дата начала задержки</summary>
        [XmlAttribute] public string date_start_delay;
        /// <summary>Код ESR станции</summary>
        [XmlAttribute] public string esr;
        /// <summary>Название станции</summary>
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
        /// <summary>Краткий код причины задержки</summary>
        [XmlAttribute] public string reason;
        /// <summary>Тип задержки</summary>
        [XmlAttribute] public string type;
        /// <summary>Комментарий</summary>
        [XmlAttribute] public string user_reason_name;
        /// <summary>Код железной дороги</summary>
        [XmlAttribute] public string zd_kod;
    }
}
