/*
 * Maps one statement entry, a code with its two parameter strings, to XML attributes.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_RW_STATMENT
    {
        [XmlAttribute]
        public string code;
        [XmlAttribute]
        public string param;
        [XmlAttribute]
        public string param_de;
    }
}
