/*
 * Holds a name and num pair as XML string attributes.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_TOOL
    {
        [XmlAttribute]
        public string name;
        [XmlAttribute]
        public string num;
    }
}
