/*
 * Parameter element for XmlSerializer that writes the nullable wagon kind and group as string
 * attributes through paired formatting properties. A null value becomes an empty attribute, and
 * the empty setters mean reading XML back never sets the typed fields.
 */
using System.Xml.Serialization;

namespace LordaLia.WebOffice
{
    [XmlRoot("VPEO_EmptyWagon_Param")]
    public class VPEO_EmptyWagon_Param
    {
        [XmlIgnore]
        public int? p_wag_kind { get; set; }

        [XmlAttribute("p_wag_kind")]
        public string _p_wag_kind
        {
            // Gives "" when p_wag_kind is null and its digits otherwise, e.g. 3 becomes "3".
            get { return p_wag_kind.ToString(); }
            set { }
        }

        [XmlIgnore]
        public int? p_wag_group { get; set; }

        [XmlAttribute("p_wag_group")]
        public string _p_wag_group
        {
            get { return p_wag_group.ToString(); }
            set { }
        }
    }
}
