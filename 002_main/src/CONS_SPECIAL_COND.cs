/*
 * Maps one special condition, a code and value with scrap metal details, to XML attributes.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_SPECIAL_COND
    {
        [XmlAttribute]
        public string code;
        [XmlAttribute]
        public string scrap_metal_code;
        [XmlAttribute]
        public string scrap_metal_name;
        [XmlAttribute]
        public string scrap_metal_owner;
        [XmlAttribute]
        public string val;

        public CONS_SPECIAL_COND() { }

        /// <summary>
        /// Argument order differs from field order: val comes second and scrap_metal_code last, so
        /// callers must pass them in this order.
        /// </summary>
        public CONS_SPECIAL_COND(string _code, string _val, string _scrap_metal_name, string _scrap_metal_owner, string _scrap_metal_code)
        {
            this.code = _code;
            this.val = _val;
            this.scrap_metal_name = _scrap_metal_name;
            this.scrap_metal_owner = _scrap_metal_owner;
            this.scrap_metal_code = _scrap_metal_code;
        }
    }
}
