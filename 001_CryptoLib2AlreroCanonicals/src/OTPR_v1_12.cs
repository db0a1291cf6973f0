/*
 * Maps the OTPR root element of document version 1.12 onto objects for XmlSerializer: scalar data
 * stays as string attributes, and each nested section is a child element, most of them repeating
 * lists. Deserialize hands the bytes to XmlParser, which looks up the root's name and namespace
 * among registered types. A root in one of the namespaces declared by the OTPR_As_* subclasses
 * therefore comes back as that subclass, and State then reports its QualeNixDocChangeKind.
 * GetClient and GetPayer pick list entries by a numeric type code, and AnalyseDiff turns the
 * change set of two documents into an XmlDocument.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
	/// <summary>
	/// With no namespace this root registers in XmlParser under the key "OTPR@", so a root without
	/// xmlns deserializes as this class itself and State stays None.
	/// </summary>
	[XmlRoot("OTPR")]
	public class OTPR_v1_12 : BaseOTPRTag_v1_12, IOTPR
	{
		/// <summary>
		/// Every scalar value is held as the raw attribute text with no parsing or checks; an
		/// attribute missing from the input leaves its field null, and XmlSerializer writes no
		/// attribute for a null string.
		/// </summary>
		[XmlAttribute]
		public String apartam;

		[XmlAttribute]
		public String city;

		[XmlAttribute]
		public String country_nazn;

		[XmlAttribute]
		public String country_otpr;

		[XmlAttribute]
		public String date_dover;

		[XmlAttribute]
		public String date_finish;

		[XmlAttribute]
		public String date_grpol;

		[XmlAttribute]
		public String date_otpr;

		[XmlAttribute]
		public String date_plan;

		[XmlAttribute]
		public String date_pr;

		[XmlAttribute]
		public String date_sozdan;

		[XmlAttribute]
		public String date_strah_dog;

		[XmlAttribute]
		public String date_strah_dog_recipient;

		[XmlAttribute]
		public String date_vid;

		[XmlAttribute]
		public String deliv_note;

		[XmlAttribute]
		public String distance_way;

		[XmlAttribute]
		public String doc_lang;

		[XmlAttribute]
		public String edoc;

		[XmlAttribute]
		public String esr_rz_marsh_grot;

		[XmlAttribute]
		public String f1;

		[XmlAttribute]
		public String f2;

		[XmlAttribute]
		public String f3;

		[XmlAttribute]
		public String f4;

		[XmlAttribute]
		public String f5;

		[XmlAttribute]
		public String foreign_not_accept;

		[XmlAttribute]
		public String freeze;

		[XmlAttribute]
		public String house;

		[XmlAttribute]
		public String kod_doc;

		[XmlAttribute]
		public String kod_gng;

		[XmlAttribute]
		public String kod_marsh_grot;

		[XmlAttribute]
		public String loader;

		[XmlAttribute]
		public String measure_equip_num;

		[XmlAttribute]
		public String metod;

		[XmlAttribute]
		public String name_strah_komp_recipient;

		[XmlAttribute]
		public String nom_book_pr;

		[XmlAttribute]
		public String nom_strah_polis_recipient;

		[XmlAttribute]
		public String nom_doc;

		[XmlAttribute]
		public String nom_dover;

		[XmlAttribute]
		public String nom_marsh_grot;

		[XmlAttribute]
		public String nom_passp;

		[XmlAttribute]
		public String nom_plan;

		[XmlAttribute]
		public String osum;

		[XmlAttribute]
		public String pr_distance;

		[XmlAttribute]
		public String pr_freeze;

		[XmlAttribute]
		public String pr_locom;

		[XmlAttribute]
		public String pr_vohr;

		[XmlAttribute]
		public String priznak;

		[XmlAttribute]
		public String rab_esr;

		[XmlAttribute]
		public String rab_esr_pr;

		[XmlAttribute]
		public String rtt_edoc;

		[XmlAttribute]
		public String ser_doc;

		[XmlAttribute]
		public String ser_passp;

		[XmlAttribute]
		public String speed;

		[XmlAttribute]
		public String srok_end;

		[XmlAttribute]
		public String strah_komp;

		[XmlAttribute]
		public String strah_komp_recipient;

		[XmlAttribute]
		public String street;

		[XmlAttribute]
		public String sum_deliv;

		[XmlAttribute]
		public String sum_pereb;

		[XmlAttribute]
		public String type_pay;

		[XmlAttribute]
		public String use_recipient_warrant;

		[XmlAttribute]
		public String use_sender_warrant;

		[XmlAttribute]
		public String val_gr;

		[XmlAttribute]
		public String value;

		[XmlAttribute]
		public String vid;

		[XmlAttribute]
		public String vid_marsh;

		[XmlAttribute]
		public String vid_nakaz_pr;

		[XmlAttribute]
		public String vid_perev;

		[XmlAttribute]
		public String vmd_date_declar;

		[XmlAttribute]
		public String vmd_nom_custom;

		[XmlAttribute]
		public String vmd_nom_declar;

		[XmlAttribute]
		public String vmd_year_declar;

		/// <summary>
		/// Lists carry XmlElement with no wrapper element, so each repeated ACTS child directly
		/// under OTPR becomes one item, and items are written back the same way.
		/// </summary>
		[XmlElement("ACTS")]
		public List<OTPR_ACT_v1_12> ACTS;

		[XmlElement("CARRIER")]
		public List<OTPR_CARRIER_v1_12> CARRIERS;

		/// <summary>
		/// Sections typed as a single object map one child element and stay null when that element
		/// is absent.
		/// </summary>
		[XmlElement("CIM_INFO")]
		public OTPR_CIM_INFO_v1_12 CIM_INFO;

		[XmlElement("CLIENT")]
		public List<OTPR_CLIENT_v1_12> CLIENTS;

		[XmlElement("COM_COND")]
		public List<OTPR_COMMERCIAL_CONDITION_v1_12> COMMERCIAL_CONDITIONS;

		[XmlElement("CONT")]
		public List<OTPR_CONTAINER_v1_12> CONTAINERS;

		[XmlElement("FRONTIER_MARK")]
		public List<OTPR_FRONTIER_MARK_v1_12> FRONTIER_MARKS;

		[XmlElement("OTPRDP")]
		public OTPR_DP_v1_12 OTPRDP;

		[XmlElement("PAC")]
		public OTPR_PAC_v1_12 PAC;

		[XmlElement("PASS_MARK")]
		public List<OTPR_PASS_MARK_v1_12> PASS_MARKS;

		[XmlElement("PL")]
		public List<OTPR_PL_v1_12> PAYERS;

		[XmlElement("PROLONGATION")]
		public List<OTPR_PROLONGATION_v1_12> PROLONGATIONS;

		[XmlElement("REFUSE_EPD")]
		public OTPR_REFUSE_EPD_v1_12 REFUSE_EPD;

		[XmlElement("REISSUE_INFO")]
		public OTPR_REISSUE_v1_12 REISSUE_INFO;

		[XmlElement("ROUTE")]
		public List<OTPR_ROUTE_v1_12> ROUTE;

		[XmlElement("RW_STAT")]
		public List<OTPR_RW_STATMENT_v1_12> RW_STATMENTS;

		[XmlElement("SCHEMA")]
		public List<OTPR_SCHEMA_v1_12> SCHEMA;

		[XmlElement("SENDER_DOC")]
		public List<OTPR_SENDER_DOC_v1_12> SENDER_DOCS;

		[XmlElement("SEND_STAT")]
		public List<OTPR_SENDER_STATMENT_v1_12> SENDER_STATMENTS;

		[XmlElement("SHTEMPEL")]
		public List<OTPR_SHTEMPEL_v1_12> SHTEMPELS;

		[XmlElement("SPEC_COND")]
		public List<OTPR_SPEC_COND_v1_12> SPEC_CONDS;

		[XmlElement("TAKS")]
		public List<OTPR_TAKS_v1_12> TAKS;

		[XmlElement("TEXT")]
		public OTPR_TEXT_v1_12 TEXT;

		[XmlElement("VAGON")]
		public List<OTPR_WAGON_v1_12> WAGONS;

		/// <summary>
		/// Marked XmlIgnore so the state is never read from or written to XML; it is derived from
		/// the runtime type through GetState.
		/// </summary>
		[XmlIgnore]
		public QualeNixDocChangeKind State => this.GetState();


		/// <summary>
		/// Returns None here; each OTPR_As_* subclass overrides it with the kind matching its root
		/// namespace.
		/// </summary>
		protected virtual QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.None;


		/// <summary>
		/// Since XmlParser chooses the concrete type from the root, the result may be a subclass: a
		/// root in namespace uz:rwc:document:accepted:1.12 yields OTPR_As_AcceptedDoc_v1_12 with
		/// State Accept.
		/// </summary>
		public static OTPR_v1_12 Deserialize(byte[] bytes) => XmlParser.Deserialize<OTPR_v1_12>(bytes);

		/// <summary>
		/// Same lookup with BaseOTPRTag_v1_12 as the bound, so any registered type deriving from it
		/// whose root name and namespace match the input can come back; if none matches, XmlParser
		/// falls back to BaseOTPRTag_v1_12 itself.
		/// </summary>
		public static BaseOTPRTag_v1_12 DeserializeTag(byte[] bytes) => XmlParser.Deserialize<BaseOTPRTag_v1_12>(bytes);

		/// <summary>
		/// Linear scan returning the first client whose type attribute equals the enum value
		/// formatted with "D", i.e. its underlying integer in decimal: a member whose value is 3
		/// matches only the exact text "3", not "03" or " 3". Returns null when the list is null or
		/// nothing matches.
		/// </summary>
		public OTPR_CLIENT_v1_12 GetClient(OTPR_CLIENT_TYPE type)
		{
			if (CLIENTS == null)
			{
				return null;
			}

			foreach (OTPR_CLIENT_v1_12 client in CLIENTS)
			{
				if (client.type == type.ToString("D"))
				{
					return client;
				}
			}

			return null;
		}

		/// <summary>
		/// Same first-match rule as GetClient, applied to payers and OTPR_PL_v1_12.TYPE.
		/// </summary>
		public OTPR_PL_v1_12 GetPayer(OTPR_PL_v1_12.TYPE type)
		{
			if (PAYERS == null)
			{
				return null;
			}

			foreach (OTPR_PL_v1_12 payer in PAYERS)
			{
				if (payer.type == type.ToString("D"))
				{
					return payer;
				}
			}

			return null;
		}

		/// <summary>
		/// Asks QualeNixDoc_v1_12.GetChanges for the changes between the two documents with kind
		/// Review, and returns null when it yields none.
		/// </summary>
		public static System.Xml.XmlDocument AnalyseDiff(OTPR_v1_12 doc1, OTPR_v1_12 doc2)
		{
			BaseChange_v1_12 changes = QualeNixDoc_v1_12.GetChanges(doc1, doc2, QualeNixDocChangeKind.Review);

			if (changes == null)
			{
				return null;
			}

			System.Xml.XmlDocument xml = new System.Xml.XmlDocument();

			// The change set is serialized to UTF-8 bytes and parsed back, so the caller receives
			// a standalone DOM; the stream can be disposed after Load because the XmlDocument
			// keeps its own nodes.
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream(changes.Serialize(System.Text.Encoding.UTF8, false)))
			{
				xml.Load(ms);

				return xml;
			}
		}
	}

	/// <summary>
	/// Each subclass pairs one root namespace with one change kind; XmlParser registers it under
	/// "OTPR@" plus that namespace, and that key is how Deserialize picks it.
	/// </summary>
	[XmlRoot("OTPR", Namespace = "uz:rwc:document:project:1.12")]
	public class OTPR_As_ProjectDoc_v1_12 : OTPR_v1_12
	{
		protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Project;
	}

	[XmlRoot("OTPR", Namespace = "uz:rwc:document:accepted:1.12")]
	public class OTPR_As_AcceptedDoc_v1_12 : OTPR_v1_12
	{
		protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Accept;
	}

	[XmlRoot("OTPR", Namespace = "uz:rwc:document:resend:1.12")]
	public class OTPR_As_ResendDoc_v1_12 : OTPR_v1_12
	{
		protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Resend;
	}

	[XmlRoot("OTPR", Namespace = "uz:rwc:document:reviewed:1.12")]
	public class OTPR_As_ReviewedDoc_v1_12 : OTPR_v1_12
	{
		protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Review;
	}

	[XmlRoot("OTPR", Namespace = "uz:rwc:document:arrived:1.12")]
	public class OTPR_As_ArrivedDoc_v1_12 : OTPR_v1_12
	{
		protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Arrive;
	}

	[XmlRoot("OTPR", Namespace = "uz:rwc:document:uncredited:1.12")]
	public class OTPR_As_UncreditedDoc_v1_12 : OTPR_v1_12
	{
		protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Uncredit;
	}

	/// <summary>
	/// The namespace is matched as exact text, so incoming documents must carry this string
	/// character for character to be read as this subclass.
	/// </summary>
	[XmlRoot("OTPR", Namespace = "uz:rwc:document::foreign:1.12")]
	public class OTPR_As_ForeignDoc_v1_12 : OTPR_v1_12
	{
		protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Foreign;
	}

	[XmlRoot("OTPR", Namespace = "uz:rwc:document::entered:1.12")]
	public class OTPR_As_EnteredDoc_v1_12 : OTPR_v1_12
	{
		protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Entered; }
	}

	[XmlRoot("OTPR", Namespace = "uz:rwc_document::exited:1.12")]
	public class OTPR_As_ExitedDoc_v1_12 : OTPR_v1_12
	{
		protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Exited; }
	}
}
