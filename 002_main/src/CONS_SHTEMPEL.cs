/*
 * Maps one stamp entry, a code, column number and text, to XML attributes.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_SHTEMPEL
    {
        [XmlAttribute]
        public string cod;
        [XmlAttribute]
        public string column_num;
        [XmlAttribute]
        public string info;
    }
}
