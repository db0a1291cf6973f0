/*
 * Maps one sender statement, a code with two parameter strings, to XML attributes; the empty
 * constructor serves XmlSerializer and the other sets all three fields in order.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_SENDER_STATEMENT
    {
        [XmlAttribute]
        public string code;
        [XmlAttribute]
        public string param;
        [XmlAttribute]
        public string param_de;

        public CONS_SENDER_STATEMENT() { }

        public CONS_SENDER_STATEMENT(string _code, string _param, string _param_de)
        {
            this.code = _code;
            this.param = _param;
            this.param_de = _param_de;
        }
    }
}
