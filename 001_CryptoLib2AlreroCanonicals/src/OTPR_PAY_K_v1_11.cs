using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>Начисление контейнера</summary>
    [XmlRoot("PAY_K")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PAY_K_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Код сбора</summary>
        [XmlAttribute] public string kod;
        /// <summary>Код признака услуги</summary>
        [XmlAttribute] public string podkod;
        /// <summary>Сумма</summary>
        [XmlAttribute] public string summa;
    }

    /// <summary>Начисление</summary>
    [XmlRoot("PAY_V")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PAY_V_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Код сбора</summary>
        [XmlAttribute] public string kod;
        /// <summary>Код признака услуги</summary>
        [XmlAttribute] public string podkod;
        /// <summary>Сумма</summary>
        [XmlAttribute] public string summa;
    }
}
