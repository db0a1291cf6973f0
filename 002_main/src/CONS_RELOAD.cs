/*
 * Carries the reload data of one wagon as XML attributes; counts and weight stay as unparsed
 * strings, so callers parse them themselves.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_RELOAD
    {
        [XmlAttribute]
        public string devices_count;
        [XmlAttribute]
        public string packet_count;
        [XmlAttribute]
        public string reload_pac_count;
        [XmlAttribute]
        public string rw_weight;
        [XmlAttribute]
        public string stn;
        [XmlAttribute]
        public string wagon_num;
    }
}
