using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>Маршрут</summary>
    [XmlRoot("ROUTE")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_ROUTE_v1_11 : BaseOTPRTag_v1_11
    {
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
        /// <summary>Индекс</summary>
        [XmlAttribute] public string index;
        /// <summary>Название станции отправления</summary>
        [XmlAttribute] public string name_from;
        /// <summary>Название станции назначения</summary>
        [XmlAttribute] public string name_to;
        /// <summary>Железная дорога отправления</summary>
        [XmlAttribute] public string rw_from;
        /// <summary>Железная дорога назначения</summary>
        [XmlAttribute] public string rw_to;
        /// <summary>Код станции отправления</summary>
        [XmlAttribute] public string stn_from;
        /// <summary>Код станции назначения</summary>
        [XmlAttribute] public string stn_to;
        /// <summary>Код железной дороги назначения</summary>
        [XmlAttribute] public string zd_nazn;
        /// <summary>Код железной дороги отправления</summary>
        [XmlAttribute] public string zd_otpr;

        /// <summary>Стыковые пункты</summary>
        [XmlElement("JOINT")] public List<OTPR_JOINT_v1_11> JOINTS;
        /// <summary>Информация о переадресации</summary>
        [XmlElement("PEREADR_INFO")] public OTPR_PEREADR_INFO_v1_11 PEREADR_INFO;
        /// <summary>Локализация</summary>
        [XmlElement("ROUTE_LOC")] public OTPR_ROUTE_LOC_v1_11 LOCALIZATION;
    }

    /// <summary>Локализация маршрута</summary>
    [XmlRoot("ROUTE_LOC")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_ROUTE_LOC_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Код языка</summary>
        [XmlAttribute] public string lang;
        /// <summary>Название станции отправления</summary>
        [XmlAttribute] public string name_from;
        /// <summary>Название станции назначения</summary>
        [XmlAttribute] public string name_to;
    }
}
