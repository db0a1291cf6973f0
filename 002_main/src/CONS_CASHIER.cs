/*
 * Two string fields that XmlSerializer maps to XML attributes of the same name.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_CASHIER
    {
        [XmlAttribute]
        public string direction;
        [XmlAttribute]
        public string last_name;
    }
}
