using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>Запорно-пломбировочное устройство</summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_ZPU_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Код ESR станции наложения ЗПУ</summary>
        [XmlAttribute] public string esr_zpu;
        /// <summary>Номер ЗПУ</summary>
        [XmlAttribute] public string nom_zpu;
        /// <summary>Собственник ЗПУ</summary>
        [XmlAttribute] public string sobst_zpu;
        /// <summary>Код железной дороги</summary>
        [XmlAttribute] public string zd_kod;
        /// <summary>Тип ЗПУ</summary>
        [XmlAttribute] public string zpu;
    }

    /// <summary>ЗПУ - контейнер</summary>
    [XmlRoot("ZPU_K")]
    public class OTPR_ZPU_K_v1_11 : OTPR_ZPU_v1_11 { }

    /// <summary>ЗПУ - вагон</summary>
    [XmlRoot("ZPU_V")]
    public class OTPR_ZPU_V_v1_11 : OTPR_ZPU_v1_11 { }
}
