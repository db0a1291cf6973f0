/*
 * Describes, for XmlSerializer, the shape of a PEREVEZ element and what nests inside it: repeated
 * VAGON and SOGLAS children and a single FORMIR child. Each class maps XML attributes one-to-one
 * onto string properties. Every value, dates, counts and weights included, therefore passes
 * through unparsed and unchecked, and an absent attribute leaves its property null. The classes
 * hold no logic. Inside a PLAN, these elements are reached through Order.Destinations, and
 * deserializing the parent fills the whole tree in one pass.
 */
using System.Xml.Serialization;

namespace LordaLia.MonthPlan.Data
{
	/// <summary>
	/// XmlRoot only names the element when Destination is serialized on its own; nested under PLAN,
	/// the name comes from Order's XmlElement("PEREVEZ").
	/// </summary>
	[XmlRoot("PEREVEZ")]
	public class Destination
	{
		/// <summary>
		/// The property is named id but reads and writes the UID attribute, so anything matching on
		/// the XML name must use UID.
		/// </summary>
		[XmlAttribute("UID")]
		public string id { get; set; }
		[XmlAttribute("por_index")]
		public string por_index { get; set; }
		[XmlAttribute("link_plan")]
		public string link_plan { get; set; }
		[XmlAttribute("type_perevez")]
		public string type_perevez { get; set; }
		/// <summary>
		/// date_pogr, like date_soglas_start and date_soglas_end below, is kept as raw text, so
		/// whoever reads it has to handle any date format.
		/// </summary>
		[XmlAttribute("date_pogr")]
		public string date_pogr { get; set; }
		[XmlAttribute("etsng")]
		public string etsng { get; set; }
		[XmlAttribute("esr_prib")]
		public string esr_prib { get; set; }
		[XmlAttribute("esr_prib_pr")]
		public string esr_prib_pr { get; set; }
		[XmlAttribute("esr_sd")]
		public string esr_sd { get; set; }
		[XmlAttribute("esr_sd_pr")]
		public string esr_sd_pr { get; set; }
		[XmlAttribute("adm_prib")]
		public string adm_prib { get; set; }
		[XmlAttribute("smesh_pr")]
		public string smesh_pr { get; set; }
		[XmlAttribute("stran_prib")]
		public string stran_prib { get; set; }
		[XmlAttribute("poluch_ukr")]
		public string poluch_ukr { get; set; }
		[XmlAttribute("poluch_port_code")]
		public string poluch_port_code { get; set; }
		[XmlAttribute("poluch_vnesh")]
		public string poluch_vnesh { get; set; }
		/// <summary>
		/// The AttributeName = form used here and below maps exactly like passing the name
		/// positionally.
		/// </summary>
		[XmlAttribute(AttributeName = "eksped_ukr")]
		public string eksped_ukr { get; set; }
		[XmlAttribute("prim_perevez")]
		public string prim_perevez { get; set; }
		[XmlAttribute("n_type_perevez")]
		public string n_type_perevez { get; set; }
		[XmlAttribute("n_etsng")]
		public string n_etsng { get; set; }
		[XmlAttribute("n_esr_prib")]
		public string n_esr_prib { get; set; }
		[XmlAttribute(AttributeName = "n_port_prib_code")]
		public string n_port_prib_code { get; set; }
		[XmlAttribute("n_esr_sd")]
		public string n_esr_sd { get; set; }
		[XmlAttribute("n_stran_prib")]
		public string n_stran_prib { get; set; }
		[XmlAttribute(AttributeName="n_poluch_ukr")]
		public string n_poluch_ukr { get; set; }
		[XmlAttribute(AttributeName = "n_poluch_port_code")]
		public string n_poluch_port_code { get; set; }
		[XmlAttribute(AttributeName="n_poluch_port_name")]
		public string n_poluch_port_name { get; set; }
		[XmlAttribute(AttributeName="n_eksped_ukr")]
		public string n_eksped_ukr { get; set; }
		[XmlAttribute("n_utlc_code")]
		public string n_utlc_code { get; set; }
		[XmlAttribute("idf_perevez")]
		public string idf_perevez { get; set; }
		[XmlAttribute("soglas_code")]
		public string soglas_code { get; set; }
		[XmlAttribute("soglas_comment")]
		public string soglas_comment { get; set; }
		[XmlAttribute("rule_code")]
		public string rule_code { get; set; }
		[XmlAttribute("org_rule")]
		public string org_rule { get; set; }
		[XmlAttribute("org_uchst")]
		public string org_uchst { get; set; }
		[XmlAttribute("n_soglas_code")]
		public string n_soglas_code { get; set; }
		[XmlAttribute("n_org_uchst")]
		public string n_org_uchst { get; set; }
		[XmlAttribute("idf_soglas")]
		public string idf_soglas { get; set; }
		[XmlAttribute("pr_el_zayvki")]
		public string pr_el_zayvki { get; set; }
		[XmlAttribute(AttributeName = "date_soglas_start")]
		public string date_soglas_start { get; set; }
		[XmlAttribute("date_soglas_end")]
		public string date_soglas_end { get; set; }
		[XmlAttribute("idf_volume")]
		public string idf_volume { get; set; }
		/// <summary>
		/// The za_, so_ and kr_ weights and counts are strings too. An empty or non-numeric value
		/// therefore deserializes without error and only fails where a caller converts it.
		/// </summary>
		[XmlAttribute("za_ves")]
		public string za_ves { get; set; }
		[XmlAttribute("so_ves")]
		public string so_ves { get; set; }
		[XmlAttribute("kr_ves")]
		public string kr_ves { get; set; }
		[XmlAttribute("za_count")]
		public string za_count { get; set; }
		[XmlAttribute("so_count")]
		public string so_count { get; set; }
		[XmlAttribute("kr_count")]
		public string kr_count { get; set; }
		/// <summary>
		/// With XmlElement on an array, each VAGON child sits directly inside PEREVEZ with no
		/// wrapper element, and the array keeps document order.
		/// </summary>
		[XmlElement("VAGON")]
		public Wagon[] Wagons { get; set; }
		/// <summary>
		/// A single FORMIR child. When it is absent the property stays null, so check it before
		/// reading its attributes.
		/// </summary>
		[XmlElement("FORMIR")]
		public FormingPlan FormingPlan { get; set; }
		/// <summary>
		/// SOGLAS children, listed without a wrapper element in the same way as Wagons.
		/// </summary>
		[XmlElement("SOGLAS")]
		public Negotiation[] Negotiations { get; set; }
	}

	/// <summary>
	/// Holds the seven string attributes of one SOGLAS element. As with Destination, XmlRoot only
	/// matters when this class is the document root.
	/// </summary>
	[XmlRoot("SOGLAS")]
	public class Negotiation
	{
		[XmlAttribute(AttributeName = "idf_soglas")]
		public string idf_soglas { get; set; }
		[XmlAttribute(AttributeName = "org_code")]
		public string org_code { get; set; }
		[XmlAttribute(AttributeName = "soglas_code")]
		public string soglas_code { get; set; }
		[XmlAttribute(AttributeName = "soglas_comment")]
		public string soglas_comment { get; set; }
		[XmlAttribute(AttributeName = "soglas_date")]
		public string soglas_date { get; set; }
		[XmlAttribute(AttributeName = "org_pr_uchast")]
		public string org_pr_uchast { get; set; }
		[XmlAttribute(AttributeName = "n_org_code")]
		public string n_org_code { get; set; }
	}

	/// <summary>
	/// Repeats the idf_perevez and por_index attribute names of its parent PEREVEZ, but nothing
	/// here checks that the values agree.
	/// </summary>
	[XmlRoot("FORMIR")]
	public class FormingPlan
	{
		[XmlAttribute("idf_perevez")]
		public string idf_perevez { get; set; }
		[XmlAttribute("por_index")]
		public string por_index { get; set; }
		[XmlAttribute("k_esr")]
		public string k_esr { get; set; }
		[XmlAttribute("k_adms")]
		public string k_adms { get; set; }
		[XmlAttribute("eksped")]
		public string eksped { get; set; }
		[XmlAttribute("soglas_code")]
		public string soglas_code { get; set; }
		[XmlAttribute("n_esr")]
		public string n_esr { get; set; }
		[XmlAttribute("n_adms")]
		public string n_adms { get; set; }
		[XmlAttribute("n_eksped")]
		public string n_eksped { get; set; }
	}

	/// <summary>
	/// Holds the attributes of one VAGON element. Unlike Destination, it has no kr_ weight, only a
	/// kr_ count.
	/// </summary>
	[XmlRoot("VAGON")]
	public class Wagon
	{
		[XmlAttribute("por_index")]
		public string por_index { get; set; }
		[XmlAttribute("idf_volume")]
		public string idf_volume { get; set; }
		[XmlAttribute("rod_vag")]
		public string rod_vag { get; set; }
		[XmlAttribute("za_count")]
		public string za_count { get; set; }
		[XmlAttribute("so_count")]
		public string so_count { get; set; }
		[XmlAttribute("kr_count")]
		public string kr_count { get; set; }
		[XmlAttribute("za_ves")]
		public string za_ves { get; set; }
		[XmlAttribute("so_ves")]
		public string so_ves { get; set; }
		[XmlAttribute("n_rod_vag")]
		public string n_rod_vag { get; set; }
		[XmlAttribute("id_vl")]
		public string id_vl { get; set; }
		[XmlAttribute("n_id_vl")]
		public string n_id_vl { get; set; }
	}
}
