/*
 * Maps a PLAN element onto Order for XmlSerializer, with its PEREVEZ children read through
 * Destination. It also defines OrderSearchParams, a separate root element in the uz:rwc:monthplan
 * namespace. Order keeps every attribute as a string, so a missing attribute is null and no value
 * is parsed. OrderSearchParams instead uses nullable typed values, so its numbers and dates are
 * parsed during deserialization and a missing element leaves null.
 */
using System;
using System.Xml.Serialization;

namespace LordaLia.MonthPlan.Data
{
	[XmlRoot(ElementName="PLAN")]
	public class Order
	{
		/// <summary>
		/// uid_plan maps the UID attribute, the same attribute name that Destination.id reads.
		/// </summary>
		[XmlAttribute("UID")]
		public string uid_plan { get; set; }
		[XmlAttribute("idf_tid")]
		public string idf_tid { get; set; }
		[XmlAttribute("month_plan")]
		public string month_plan { get; set; }
		[XmlAttribute("number_plan")]
		public string number_plan { get; set; }
		[XmlAttribute("number_sng")]
		public string number_sng { get; set; }
		/// <summary>
		/// From here on, property names and attribute names are swapped. Properties with an s_
		/// prefix read the bare attribute (s_type_plan reads type_plan), while the unprefixed
		/// properties further down read the n_ attribute (type_plan reads n_type_plan).
		/// </summary>
		[XmlAttribute("type_plan")]
		public string s_type_plan { get; set; }
		[XmlAttribute("dor_otpr")]
		public string s_dor_otpr { get; set; }
		[XmlAttribute("nomenklat")]
		public string s_nomenklat { get; set; }
		[XmlAttribute("vid_plan")]
		public string s_vid_plan { get; set; }
		[XmlAttribute("start_plan")]
		public string start_plan { get; set; }
		[XmlAttribute("klient")]
		public string s_klient { get; set; }
		[XmlAttribute("esr_otpr")]
		public string s_esr_otpr { get; set; }
		[XmlAttribute("stran_otpr")]
		public string s_stran_otpr { get; set; }
		[XmlAttribute("prim_plan")]
		public string prim_plan { get; set; }
		[XmlAttribute("ozn_vl")]
		public string s_ozn_vl { get; set; }
		[XmlAttribute("soglas_code")]
		public string s_soglas_code { get; set; }

		/// <summary>
		/// Plan-level weights and counts are strings like their Destination and Wagon counterparts,
		/// and PLAN carries no kr_ values.
		/// </summary>
		[XmlAttribute("za_ves")]
		public string za_ves { get; set; }
		[XmlAttribute("so_ves")]
		public string so_ves { get; set; }
		[XmlAttribute("za_count")]
		public string za_count { get; set; }
		[XmlAttribute("so_count")]
		public string so_count { get; set; }

		//ASSOCIATED
		[XmlAttribute("n_type_plan")]
		public string type_plan { get; set; }
		/// <summary>
		/// The swap continues here: dor_otpr reads n_dor_otpr, so a property name in this block
		/// never equals the attribute it holds.
		/// </summary>
		[XmlAttribute("n_dor_otpr")]
		public string dor_otpr { get; set; }
		[XmlAttribute("n_nomenklat")]
		public string nomenklat { get; set; }
		[XmlAttribute("n_vid_plan")]
		public string vid_plan { get; set; }
		[XmlAttribute("n_klient")]
		public string klient { get; set; }
		[XmlAttribute("n_esr_otpr")]
		public string esr_otpr { get; set; }
		[XmlAttribute("n_stran_otpr")]
		public string stran_otpr { get; set; }
		[XmlAttribute("n_ozn_vl")]
		public string ozn_vl { get; set; }
		[XmlAttribute("dsig_flag")]
		public string dsig_flag { get; set; }
		
		//NESTED
		[XmlElement("PEREVEZ")]
		public Destination[] Destinations { get; set; }
	}

	[XmlRoot(ElementName = "order_search_params", Namespace = "uz:rwc:monthplan")]
	public class OrderSearchParams
	{
		/// <summary>
		/// Because this is ulong?, a negative or non-numeric min_revision makes deserialization
		/// throw instead of being kept as text.
		/// </summary>
		[XmlElement(ElementName="min_revision")]
		public ulong? MinRevision { get; set; }

		// STATE
		[XmlElement(ElementName = "state")]
		public int? State { get; set; }
		/// <summary>
		/// StateFrom, StateTo and the Registered pair are read as xs:dateTime text, and nothing
		/// here checks that the From value precedes the To value.
		/// </summary>
		[XmlElement(ElementName = "state_from")]
		public DateTime? StateFrom { get; set; }
		[XmlElement(ElementName = "state_to")]
		public DateTime? StateTo { get; set; }

		// REGISTRATION
		[XmlElement(ElementName = "registration_esr")]
		public string RegistrationESR { get; set; }
		/// <summary>
		/// Registration and person fields stay plain strings, so they are copied verbatim with no
		/// format check.
		/// </summary>
		[XmlElement(ElementName = "registration_number")]
		public string RegistrationNumber { get; set; }
		[XmlElement(ElementName = "registered_from")]
		public DateTime? RegisteredFrom { get; set; }
		[XmlElement(ElementName = "registered_to")]
		public DateTime? RegisteredTo { get; set; }

		// PERSONS
		[XmlElement(ElementName = "cargo_owner")]
		public string CargoOwner { get; set; }
		[XmlElement(ElementName = "payer")]
		public string Payer { get; set; }
	}
}
