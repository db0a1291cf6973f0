/*
 * Holds the attributes of a REISSUE_INFO element, which covers the date, series and number plus
 * five reserve fields. IsEmpty tells whether any of them carries a value.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>Повторные документы</summary>
    [XmlRoot("REISSUE_INFO")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_REISSUE_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Дата отправления повторного документа</summary>
        [XmlAttribute] public string date_otpr;
        /// <summary>Номер повторного документа</summary>
        [XmlAttribute] public string doc_num;
        /// <summary>Серия повторного документа</summary>
        [XmlAttribute] public string doc_seria;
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

        /// <summary>Проверка пустых атрибутов</summary>
        public bool IsEmpty()
        {
            // Returns true only when all eight attributes are null. This includes the five reserve
            // fields f1–f5, so setting f3 alone already makes the object non-empty. An empty
            // string counts as a value, so doc_num = "" with everything else null still yields
            // false.
            return date_otpr == null &&
                doc_seria == null &&
                doc_num == null &&
                f1 == null &&
                f2 == null &&
                f3 == null &&
                f4 == null &&
                f5 == null;
        }
    }
}
