using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>Комер. условия</summary>
    [XmlRoot("COM_COND")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_COMMERCIAL_CONDITION_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Код коммерческого условия</summary>
        [XmlAttribute] public string code;
        /// <summary>Перевод на английский язык</summary>
        [XmlAttribute] public string f1;
        /// <summary>Перевод на немецкий язык</summary>
        [XmlAttribute] public string f2;
        /// <summary>Перевод на русский язык</summary>
        [XmlAttribute] public string f3;
        /// <summary>Перевод на украинский язык</summary>
        [XmlAttribute] public string f4;
        /// <summary>Перевод на азербайджанский язык</summary>
        [XmlAttribute] public string f5;
        /// <summary>Описание отметки коммерческого условия</summary>
        [XmlAttribute] public string param;
        /// <summary>Перевод на немецкий язык</summary>
        [XmlAttribute] public string param_de;

        /// <summary>Инициализация экземпляра класса</summary>
        public OTPR_COMMERCIAL_CONDITION_v1_11() { }

        /// <summary>Инициализация экземпляра класса</summary>
        /// <param name="_code">Код</param>
        /// <param name="_param">Параметр</param>
        /// <param name="_param_de">Параметр на немецком языке</param>
        public OTPR_COMMERCIAL_CONDITION_v1_11(string _code, string _param, string _param_de)
        {
            // Only these three attributes are set. f1 to f5 stay null, and XmlSerializer writes no
            // attribute for a null string, so the translations are left out of the output. The
            // parameterless constructor remains for XmlSerializer, which needs it to deserialize.
            code = _code;
            param = _param;
            param_de = _param_de;
        }
    }
}
