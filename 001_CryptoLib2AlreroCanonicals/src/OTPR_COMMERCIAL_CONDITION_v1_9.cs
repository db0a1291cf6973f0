/*
 * Represents one COM_COND element as a code with two parameter strings, built empty for the
 * serializer or filled in one call.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("COM_COND")]
    public class OTPR_COMMERCIAL_CONDITION_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string code;
        [XmlAttribute] public string param;
        [XmlAttribute] public string param_de;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances while reading.
        /// </summary>
        public OTPR_COMMERCIAL_CONDITION_v1_9()
        {
        }

        /// <summary>
        /// Copies the three arguments unchanged, and nulls are omitted as attributes on output.
        /// </summary>
        public OTPR_COMMERCIAL_CONDITION_v1_9(string _code, string _param, string _param_de)
        {
            this.code = _code;
            this.param = _param;
            this.param_de = _param_de;
        }
    }
}
