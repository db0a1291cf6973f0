using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>Гран. переход</summary>
    [XmlRoot("FRONTIER_MARK")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_FRONTIER_MARK_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Код перевозчика</summary>
        [XmlAttribute] public string carrier_kod;
        /// <summary>Название организации - перевозчик</summary>
        [XmlAttribute] public string carrier_name;
        /// <summary>Дата пересечения границы</summary>
        [XmlAttribute] public string cross_date;
        /// <summary>Направление</summary>
        [XmlAttribute] public string direction;
        /// <summary>Код ESR ближайшей от границы станции</summary>
        [XmlAttribute] public string esr;
        /// <summary>Название ESR ближайшей от границы станции</summary>
        [XmlAttribute] public string esr_name;
        /// <summary>Есть отметка о доп.платах?</summary>
        [XmlAttribute] public string f1;
        /// <summary>Норматив доп.пл. перевозчика</summary>
        [XmlAttribute] public string f2;
        /// <summary>Код з.д.</summary>
        [XmlAttribute] public string f3;
        /// <summary>Код e.д. страны назначения</summary>
        [XmlAttribute] public string f4;
        /// <summary>Код e.д. страны пересечения гр.</summary>
        [XmlAttribute] public string f5;
        /// <summary>Код железной дороги</summary>
        [XmlAttribute] public string zd_kod;

        /// <summary>Проверка пустых атрибутов</summary>
        public bool IsEmpty()
        {
            // All twelve attributes declared here are checked. Only null counts as unset:
            // XmlSerializer leaves an absent attribute null, but an attribute that is present with
            // zero length reads back as a string, so the mark is then not empty.
            return esr == null &&
                esr_name == null &&
                zd_kod == null &&
                carrier_kod == null &&
                carrier_name == null &&
                cross_date == null &&
                direction == null &&
                f1 == null &&
                f2 == null &&
                f3 == null &&
                f4 == null &&
                f5 == null;
        }
    }
}
