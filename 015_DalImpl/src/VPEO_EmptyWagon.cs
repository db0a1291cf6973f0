/*
 * Row shape for XmlSerializer in which every value is written as an attribute of a VPEO_EmptyWagon
 * element. Each nullable number or time is marked XmlIgnore and paired with an underscore-prefixed
 * string property that formats it. That string property has an empty setter, so deserializing
 * never fills the typed fields and this class only works for writing XML.
 */
using System;
using System.Xml.Serialization;

namespace LordaLia.WebOffice
{
    [XmlRoot("VPEO_EmptyWagon")]
    public class VPEO_EmptyWagon
    {
        [XmlAttribute("stn")]
        public string stn { get; set; }

        [XmlAttribute("stn_name")]
        public string stn_name { get; set; }

        [XmlIgnore]
        public int? dn { get; set; }

        /// <summary>
        /// Nullable int ToString gives "" when dn has no value and digits otherwise, e.g. 42
        /// becomes "42". An empty string is still written, so the attribute appears as dn="".
        /// </summary>
        [XmlAttribute("dn")]
        public string _dn
        {
            get { return dn.ToString(); }
            // Ignored on read, so dn stays null after deserialization.
            set { }
        }

        [XmlAttribute("rway_kod")]
        public string rway_kod { get; set; }

        [XmlAttribute("rway_name")]
        public string rway_name { get; set; }

        [XmlAttribute("wagon_num")]
        public string wagon_num { get; set; }

        [XmlIgnore]
        public int? rod { get; set; }

        /// <summary>
        /// Same pattern as _dn: rod is written as digits, or as an empty attribute when null.
        /// </summary>
        [XmlAttribute("rod")]
        public string _rod
        {
            get { return rod.ToString(); }
            set { }
        }

        [XmlIgnore]
        public int? cg_etsng_code { get; set; }

        /// <summary>
        /// Written as digits or an empty string, the same way as the other integer pairs.
        /// </summary>
        [XmlAttribute("cg_etsng_code")]
        public string _cg_etsng_code
        {
            get { return cg_etsng_code.ToString(); }
            set { }
        }

        [XmlAttribute("cg_name")]
        public string cg_name { get; set; }

        [XmlAttribute("cg_gng_code")]
        public string cg_gng_code { get; set; }

        [XmlAttribute("cg_gng_name")]
        public string cg_gng_name { get; set; }

        [XmlIgnore]
        public DateTime? taking_time { get; set; }

        [XmlAttribute("taking_time")]
        public string _taking_time
        {
            // Null gives an empty attribute. Otherwise the value is written as two-digit day and
            // month, a four-digit year, then 24-hour hours, minutes and seconds, separated by dots
            // and colons.
            get { return taking_time == null ? "" : taking_time.Value.ToString("dd.MM.yyyy HH:mm:ss") ; }
            set { }
        }

        [XmlIgnore]
        public int? wag_spec_cond_code { get; set; }

        [XmlAttribute("wag_spec_cond_code")]
        public string _wag_spec_cond_code
        {
            // Written as digits or empty; the mnemonic beside it is a plain string attribute.
            get { return wag_spec_cond_code.ToString(); }
            set { }
        }

        [XmlAttribute("wag_spec_cond_mnemokod")]
        public string wag_spec_cond_mnemokod { get; set; }
    }
}
