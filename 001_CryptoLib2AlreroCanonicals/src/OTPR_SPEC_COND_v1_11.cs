using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>Специальные условия перевозки</summary>
    [XmlRoot("SPEC_COND")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_SPEC_COND_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Код специального условия</summary>
        [XmlAttribute] public string code;
        /// <summary>Значение</summary>
        [XmlAttribute] public string val;
        /// <summary>Наименование металлолома</summary>
        [XmlAttribute] public string name_metal;
        /// <summary>Наименование значения</summary>
        [XmlAttribute] public string name_val;

        /// <summary>Инициализация экземпляра класса</summary>
        public OTPR_SPEC_COND_v1_11() { }

        /// <summary>Инициализация экземпляра класса</summary>
        /// <param name="_code">Код</param>
        /// <param name="_val">Значение</param>
        /// <param name="_name">Наименование (в каноническом документе не хранится)</param>
        /// <param name="_name_metal">Наименование металлолома</param>
        /// <param name="_name_val">Наименование значения</param>
        public OTPR_SPEC_COND_v1_11(string _code, string _val, string _name, string _name_metal, string _name_val)
        {
            // Arguments are stored as given, with no trimming or null checks, so a null argument
            // leaves its attribute out of the SPEC_COND element. The parameterless constructor
            // must stay beside this one because XmlSerializer creates instances through it.
            code = _code;
            val = _val;
            name_metal = _name_metal;
            name_val = _name_val;
        }
    }
}
