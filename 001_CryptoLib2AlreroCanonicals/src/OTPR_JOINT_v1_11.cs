using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>Стыковой пункт</summary>
    [XmlRoot("JOINT")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_JOINT_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Администрация</summary>
        [XmlAttribute] public string admin;
        /// <summary>Дата пересечения границы</summary>
        [XmlAttribute] public string cross_time;
        /// <summary>Направление - входящая или исходящая</summary>
        [XmlAttribute] public string direction;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f1;
        /// <summary>Флаг неоплаченного формирования</summary>
        [XmlAttribute] public string f2;
        /// <summary>Флаг определения длинны состава</summary>
        [XmlAttribute] public string f3;
        /// <summary>Код населенного пункта (КАТО)</summary>
        [XmlAttribute] public string f4;
        /// <summary>Флаг заявленного вагонами</summary>
        [XmlAttribute] public string f5;
        /// <summary>Название порта</summary>
        [XmlAttribute] public string port_name;
        /// <summary>Код станции</summary>
        [XmlAttribute] public string stn;
        /// <summary>Название станции</summary>
        [XmlAttribute] public string stn_name;
        /// <summary>Код заявки / заказа</summary>
        [XmlAttribute] public string zd_kod;

        /// <summary>Локализация</summary>
        [XmlElement("JOINT_LOC")] public OTPR_JOINT_LOC_v1_11 LOCALIZATION;

        /// <summary>Направление</summary>
        public enum JOINT_DIRECTION
        {
            /// <summary>Исходящая</summary>
            LEAVE = 0,
            /// <summary>Входящая</summary>
            ENTER = 1
        }
    }

    /// <summary>Локализация стыкового пункта</summary>
    [XmlRoot("JOINT_LOC")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_JOINT_LOC_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Код языка</summary>
        [XmlAttribute] public string lang;
        /// <summary>Название станции</summary>
        [XmlAttribute] public string stn_name;
    }
}
