/*
 * Models an electronic FDU-92 document in which each stage wraps the previous signed document. An
 * approving layer holds the form itself, and an agreed or one-side layer nests the earlier
 * EFdu92_v1_2 and adds notes, a payer or a GU-23 act. Documents move between bytes and objects
 * through XmlSerializer, and each layer's own signature is kept outside the bytes that are
 * canonicalized for signing. Status, the previous document and the signature chain are read
 * through small actor classes, which the Data subclasses call back with their concrete type. The
 * static Add* helpers and ChangePayer build the next stage by either editing the outer layer in
 * place or wrapping the source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Security.Cryptography.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using LordaLia.CryptoDoc.Fdu92;

namespace LordaLia.CryptoDoc.Fdu92
{

	/// <summary>
	/// Root of one layer. Nested layers reuse this same type, so one outer document can hold a
	/// whole chain of earlier signed documents.
	/// </summary>
	[XmlRoot("efdu92", Namespace = @"uz:rwc:fdu-92:1.2")]
	public class EFdu92_v1_2 : IEFdu92
	{
		/// <summary>
		/// The element name chosen here decides which BaseData_v1_2 subclass is created on load and
		/// which name is written on save, so the three names and types must stay paired.
		/// </summary>
		[XmlElement(ElementName = "approving", Type = typeof(ApprovingData_v1_2))]
		[XmlElement(ElementName = "agreed", Type = typeof(AgreedData_v1_2))]
		[XmlElement(ElementName = "one-side", Type = typeof(OneSideAcceptedData_v1_2))]
		public BaseData_v1_2 Data;

		/// <summary>
		/// XmlSerializer writes this as base64. It sits beside Data rather than inside it, so it is
		/// not part of this layer's canonical bytes, although signatures of nested layers are.
		/// </summary>
		[XmlElement(ElementName = "signature", IsNullable = false)]
		public Byte[] Signature;

		public static readonly String RootNamespace = @"uz:rwc:fdu-92:1.2";

		#region IEFdu92 implementation

		public byte[] GetSignature() { return Signature; }
		public void SetSignature(byte[] signature) { Signature = signature; }

		/// <summary>
		/// Hashes or verifies only the Data payload, not the Signature of this layer, so signing
		/// never changes the signed content. Data must be set before this is called.
		/// </summary>
		public byte[] GetCanonicalData()
		{
			return Data.GetCanonicalData();
		}

		/// <summary>
		/// Serializes the whole layer, signature and nested layers included, using the caller's
		/// formatting choices. This output is for storage and transport, not for signing.
		/// </summary>
		public Byte[] ToBytes(Encoding encoding, Boolean indent, Boolean omit_xml_delcaration)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
				// An empty prefix makes RootNamespace the default namespace, so elements are
				// written without a prefix.
				namespaces.Add("", RootNamespace);

				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = indent;
				settings.OmitXmlDeclaration = omit_xml_delcaration;
				settings.Encoding = encoding;


				// The writer is disposed before ToArray so that all buffered output is flushed
				// into the stream.
				using (XmlWriter writer = XmlWriter.Create(ms, settings))
				{
					XmlSerializer serializer = new XmlSerializer(this.GetType(), RootNamespace);
					serializer.Serialize(writer, this, namespaces);
				}

				return ms.ToArray();
			}
		}
		#endregion

		public static EFdu92_v1_2 Load(Byte[] efdu92_bytes)
		{
			return Load(efdu92_bytes, null);
		}

		public static EFdu92_v1_2 Load(Byte[] efdu92_bytes, XmlSchemaSet schema_set)
		{
			return Load(efdu92_bytes, schema_set, null);
		}

		/// <summary>
		/// Schema validation runs only when schema_set is given. With no handler, XmlReader reports
		/// validation errors by throwing, and with a handler it reports them through that handler.
		/// </summary>
		public static EFdu92_v1_2 Load(Byte[] efdu92_bytes, XmlSchemaSet schema_set, ValidationEventHandler handler)
		{
			XmlReaderSettings set = null;

			if (schema_set != null)
			{
				set = new XmlReaderSettings();
				set.Schemas = schema_set;
				set.ValidationType = ValidationType.Schema;
				if (handler != null)
				{
					set.ValidationEventHandler += handler;
				}
			}

			XmlSerializer serializer = new XmlSerializer(typeof(EFdu92_v1_2));

			using (MemoryStream ms = new MemoryStream(efdu92_bytes))
			{
				using (XmlReader reader = XmlReader.Create(ms, set))
				{
					EFdu92_v1_2 efdu = (EFdu92_v1_2)serializer.Deserialize(reader);

					return efdu;
				}
			}

		}

		/// <summary>
		/// Builds a fresh StatusExtractor_v1_2 on every read. The outer Data type dispatches to the
		/// matching overload, so only the outermost layer decides the status.
		/// </summary>
		public Fdu92Status Status
		{
			get
			{
				StatusExtractor_v1_2 sea = new StatusExtractor_v1_2();
				this.Process(sea);
				return sea.Result;
			}
		}

		public Fdu92Status GetStatus()
		{
			return this.Status;
		}

		/// <summary>
		/// Returns the document nested one level down, or null when this layer is already the
		/// approving one.
		/// </summary>
		public EFdu92_v1_2 GetPrevDoc()
		{
			PrevExtractor_v1_2 pea = new PrevExtractor_v1_2();
			this.Process(pea);
			return pea.Result;
		}

		/// <summary>
		/// ProcessRecur visits layers from the outermost inward. Reversing the list puts the
		/// innermost approving layer first. For example, agreed over approving is collected as
		/// [Agreed, Approving] and returned as [Approving, Agreed].
		/// </summary>
		public List<SignData> CollectSignData()
		{
			Collector_v1_2 coll_act = new Collector_v1_2();
			this.ProcessRecur(coll_act);

			List<SignData> res = coll_act.Result;
			res.Reverse();
			return res;
		}

		/// <summary>
		/// Every out value starts as null and stays null when the matching part is absent. The
		/// nestings handled are approving, agreed over approving, agreed over one-side over
		/// approving, and one-side over approving.
		/// </summary>
		public void GetSummaryInfo(out String number, out String date, out String total_sum,
			out String stn, out String stn_name, out String cargo_owner, out String cargo_owner_name,
			out String payer, out String payer_name)
		{
			number = date = total_sum = stn = stn_name = cargo_owner = cargo_owner_name = payer = payer_name = null;

			Fdu92Base_v1_2 main = null;
			AgreedData_v1_2 ag1 = null;

			if (this.Data != null)
			{
				if (this.Data as ApprovingData_v1_2 != null)
				{
					main = (this.Data as ApprovingData_v1_2).doc;
				}
				else if (this.Data as AgreedData_v1_2 != null)
				{
					ag1 = (this.Data as AgreedData_v1_2);
					// An agreed layer may wrap a one-side layer, so one extra level is unwrapped
					// before the approving form is reached.
					BaseData_v1_2 inner = ag1.Approving.Data;
					if (inner as OneSideAcceptedData_v1_2 != null)
						inner = (inner as OneSideAcceptedData_v1_2).Approving.Data;
					main = (inner as ApprovingData_v1_2).doc;
				}
				else if (this.Data as OneSideAcceptedData_v1_2 != null)
				{
					main = ((this.Data as OneSideAcceptedData_v1_2).Approving.Data as ApprovingData_v1_2).doc;
				}
			}

			if (main != null)
			{
				if (main.General != null)
				{
					number = main.General.Number;
					date = main.General.Date;
					total_sum = main.General.Sum;
				}

				if (main.Station != null)
				{
					stn = main.Station.Code;
					stn_name = main.Station.Name;
				}

				if (main.CargoOwner != null)
				{
					cargo_owner = main.CargoOwner.Code;
					cargo_owner_name = main.CargoOwner.Name;
				}

				// A payer set on the outer agreed layer takes precedence over the payer in the
				// original form.
				if (ag1 != null && ag1.payer != null)
				{
					payer = ag1.payer.Code;
					payer_name = ag1.payer.Name;
				}
				else if (main.Payer != null)
				{
					payer = main.Payer.Code;
					payer_name = main.Payer.Name;
				}
			}
		}

		/// <summary>
		/// Returns a new agreed layer and never changes this instance's Data. For an agreed
		/// document, the new layer wraps the previous document, so it replaces the current agreed
		/// layer instead of nesting inside it. A one-side document throws.
		/// </summary>
		public IEFdu92 ChangePayer(PayerInfoBase new_payer)
		{
			EFdu92_v1_2 res = new EFdu92_v1_2();
			AgreedData_v1_2 data = new AgreedData_v1_2();

			// GetStatus runs the status visitor once per call, so this chain may evaluate it
			// twice.
			if (this.GetStatus() == Fdu92Status.Approving)
			{
				data.Approving = this;
			}
			else if (this.GetStatus() == Fdu92Status.Agreed)
			{
				data.Approving = this.GetPrevDoc();
			}
			else
			{
				throw new EFdu92Exception(@"метод ChangePayer не работает в данном состоянии док-та.");
			}

			res.Data = data;

			data.payer = new PayerInfo_v1_2(new_payer);
			return res;
		}

		/// <summary>
		/// When the outer layer is already agreed, source is edited and returned as is, and the
		/// call throws if notes were already set. Otherwise source is wrapped in a new agreed layer
		/// that has no payer.
		/// </summary>
		static public EFdu92_v1_2 AddNotes(EFdu92_v1_2 source, Note[] notes)
		{
			AgreedData_v1_2 data;
			if (source.Data != null && source.Data.GetType() == typeof(AgreedData_v1_2))
			{
				data = source.Data as AgreedData_v1_2;

				if (data.Notes != null)
				{
					throw new EFdu92Exception(@"В документе ФДУ-92 уже установлены замечания клиента.");
				}

				data.Notes = notes;

				return source;
			}
			else
			{
				EFdu92_v1_2 res = new EFdu92_v1_2();
				AgreedData_v1_2 new_data = new AgreedData_v1_2();



				res.Data = new_data;
				new_data.Approving = source;
				new_data.Notes = notes;

				return res;
			}
		}

		/// <summary>
		/// Same in-place-or-wrap rule as AddNotes, but an existing payer is overwritten without a
		/// check. The returned object is source itself in the in-place case.
		/// </summary>
		static public EFdu92_v1_2 AddHstPayer(EFdu92_v1_2 source, PayerInfo_v1_2 current_payer)
		{
			AgreedData_v1_2 data = null;
			if (source.Data != null && source.Data.GetType() == typeof(AgreedData_v1_2))
			{
				data = source.Data as AgreedData_v1_2;
			}
			else
			{
				EFdu92_v1_2 res = new EFdu92_v1_2();
				AgreedData_v1_2 new_data = new AgreedData_v1_2();

				res.Data = new_data;
				new_data.Approving = source;

				// source is reassigned so that the single return below serves both branches.
				source = res;
				data = new_data;
			}

			data.payer = current_payer;
			return source;
		}

		/// <summary>
		/// A one-side outer layer gets its act number and date overwritten in place, with the
		/// ActGU23 object created when missing. Otherwise only an approving layer can be wrapped,
		/// and every other type throws.
		/// </summary>
		static public EFdu92_v1_2 AddActGu23(EFdu92_v1_2 source, String act_num, String act_date)
		{
			OneSideAcceptedData_v1_2 data = null;
			if (source.Data != null && source.Data.GetType() == typeof(OneSideAcceptedData_v1_2))
			{
				data = source.Data as OneSideAcceptedData_v1_2;

				if (data.ActGU23 == null)
					data.ActGU23 = new ActGU23();
				
				data.ActGU23.Num = act_num;
				data.ActGU23.Date = act_date;

				return source;
			}
			else
			{
				if (source.Data.GetType() != typeof(ApprovingData_v1_2))
				{
					throw new EFdu92Exception(@"Акты ГУ-23 можно добавлять только к документу, предложенному на согласование (тег document).");
				}


				EFdu92_v1_2 res = new EFdu92_v1_2();
				OneSideAcceptedData_v1_2 new_data = new OneSideAcceptedData_v1_2();

				res.Data = new_data;
				new_data.ActGU23 = new ActGU23();
				new_data.ActGU23.Num = act_num;
				new_data.ActGU23.Date = act_date;

				new_data.Approving = source;

				return res;
			}
		}

		/// <summary>
		/// Double dispatch: Data calls the actor overload for its own concrete type, and visits
		/// only this layer.
		/// </summary>
		internal void Process(IActor_v1_2 actor)
		{
			this.Data.Process(this, actor);
		}

		/// <summary>
		/// Agreed and one-side layers visit themselves and then recurse into the nested document,
		/// so every layer down to the approving one is visited.
		/// </summary>
		internal void ProcessRecur(IActor_v1_2 actor)
		{
			this.Data.ProcessRecur(this, actor);
		}

		/// <summary>
		/// Produces the bytes that are signed. T is the payload type, so the root element is that
		/// payload's element name. Output has no indentation, no XML declaration and no BOM, and
		/// then goes through XML-DSig C14N without comments, so the same payload yields the same
		/// bytes however it was formatted or loaded.
		/// </summary>
		internal static Byte[] MakeCanonical<T>(T document)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				{
					XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
					namespaces.Add("", RootNamespace);

					XmlWriterSettings settings = new XmlWriterSettings();
					settings.Indent = false;
					settings.OmitXmlDeclaration = true;
					settings.Encoding = new UTF8Encoding(false);

					using (XmlWriter writer = XmlWriter.Create(ms, settings))
					{
						XmlSerializer serializer = new XmlSerializer(typeof(T), RootNamespace);
						serializer.Serialize(writer, document, namespaces);
					}
				}

				{
					XmlDsigC14NTransform canon_t = new XmlDsigC14NTransform(false);

					// After serialization the stream position is at the end, so it is rewound or
					// the transform would read nothing.
					ms.Seek(0, SeekOrigin.Begin);
					canon_t.LoadInput(ms);

					using (var output_stream = canon_t.GetOutput(typeof(MemoryStream)) as MemoryStream)
					{
						return output_stream.ToArray();
					}


				}
			}
		}
	}

	/// <summary>
	/// Base of the three payload kinds. Each subclass supplies its own canonical form and its
	/// dispatch into IActor_v1_2.
	/// </summary>
	public abstract class BaseData_v1_2
	{
		public abstract Byte[] GetCanonicalData();

		public abstract void Process(EFdu92_v1_2 document, IActor_v1_2 actor);
		public abstract void ProcessRecur(EFdu92_v1_2 document, IActor_v1_2 actor);
	}

	/// <summary>
	/// Actor that records a status for the single layer it is called with. It is used with Process,
	/// not ProcessRecur, so it reflects only the outer layer.
	/// </summary>
	class StatusExtractor_v1_2 : IActor_v1_2
	{
		public Fdu92Status Result;

		#region IActor_v1_2 implementation

		public void Process(EFdu92_v1_2 document, ApprovingData_v1_2 data)
		{
			this.Result = Fdu92Status.Approving;
		}

		public void Process(EFdu92_v1_2 document, AgreedData_v1_2 data)
		{
			this.Result = Fdu92Status.Agreed;
		}

		public void Process(EFdu92_v1_2 document, OneSideAcceptedData_v1_2 data)
		{
			this.Result = Fdu92Status.OneSide;
		}
		#endregion
	}

	/// <summary>
	/// Actor that returns the nested document of the visited layer. The approving layer has none,
	/// so the result is null.
	/// </summary>
	class PrevExtractor_v1_2 : IActor_v1_2
	{
		public EFdu92_v1_2 Result;

		#region IActor_v1_2 implementation

		public void Process(EFdu92_v1_2 document, ApprovingData_v1_2 data)
		{
			this.Result = null;
		}

		public void Process(EFdu92_v1_2 document, AgreedData_v1_2 data)
		{
			this.Result = data.Approving;
		}

		public void Process(EFdu92_v1_2 document, OneSideAcceptedData_v1_2 data)
		{
			this.Result = data.Approving;
		}

		#endregion
	}

	/// <summary>
	/// Actor for ProcessRecur that appends one entry per layer, in visit order, outermost first.
	/// Each entry pairs that layer's signature with its canonical payload.
	/// </summary>
	class Collector_v1_2 : IActor_v1_2
	{
		public List<SignData> Result = new List<SignData>();

		#region IActor_v1_2 implementation

		public void Process(EFdu92_v1_2 document, ApprovingData_v1_2 data)
		{
			this.Result.Add(new SignData(Fdu92Status.Approving, document.Signature, document.GetCanonicalData()));
		}

		public void Process(EFdu92_v1_2 document, AgreedData_v1_2 data)
		{
			this.Result.Add(new SignData(Fdu92Status.Agreed, document.Signature, document.GetCanonicalData()));
		}

		public void Process(EFdu92_v1_2 document, OneSideAcceptedData_v1_2 data)
		{
			this.Result.Add(new SignData(Fdu92Status.OneSide, document.Signature, document.GetCanonicalData()));
		}

		#endregion
	}

	/// <summary>
	/// First stage: holds the form itself and has no nested document, so recursion stops here.
	/// </summary>
	[XmlRoot("approving", Namespace = @"uz:rwc:fdu-92:1.2")]
	public class ApprovingData_v1_2 : BaseData_v1_2
	{
		[XmlElement(ElementName = "fdu92", IsNullable = false)]
		public Fdu92Base_v1_2 doc;

		#region implemented abstract members of BaseData

		public override byte[] GetCanonicalData()
		{
			return EFdu92_v1_2.MakeCanonical<ApprovingData_v1_2>(this);
		}

		public override void Process(EFdu92_v1_2 document, IActor_v1_2 actor)
		{
			actor.Process(document, this);
		}

		public override void ProcessRecur(EFdu92_v1_2 document, IActor_v1_2 actor)
		{
			actor.Process(document, this);
		}
		#endregion
	}

	/// <summary>
	/// Content of the form: header data, station, cargo owner, original payer, references with
	/// their payments, and GU-57 entries. All values are kept as strings.
	/// </summary>
	public class Fdu92Base_v1_2
	{
		[XmlElement(ElementName = "general")]
		public GeneralInfo_v1_2 General;

		[XmlElement(ElementName = "station")]
		public StationInfo_v1_2 Station;

		[XmlElement(ElementName = "cargo-owner")]
		public CargoOwnerInfo_v1_2 CargoOwner;

		[XmlElement(ElementName = "payer")]
		public PayerInfo_v1_2 Payer;

		[XmlArray(ElementName = "references", IsNullable = false)]
		[XmlArrayItem(ElementName = "reference", IsNullable = false)]
		public Reference_v1_2[] References;

		[XmlArray(ElementName = "gu57s", IsNullable = false)]
		[XmlArrayItem(ElementName = "gu57", IsNullable = false)]
		public GU57_v1_2[] GU57s;
	}

	/// <summary>
	/// Member names are serialized as written, so renaming them changes the XML attribute values.
	/// </summary>
	public enum Fdu92PaymentKind
	{
		tehpd,
		cash
	}

	public class GeneralInfo_v1_2
	{
		[XmlAttribute(AttributeName = "auditor_sign")]
		public String Auditor_sign;

		[XmlAttribute(AttributeName = "date")]
		public String Date;

		[XmlAttribute(AttributeName = "expl_needs")]
		public String Expl_needs;

		[XmlAttribute(AttributeName = "num")]
		public String Number;

		[XmlAttribute(AttributeName = "payment_kind")]
		public Fdu92PaymentKind PaymentKind;

		[XmlAttribute(AttributeName = "sum")]
		public String Sum;
	}

	public class StationInfo_v1_2
	{
		[XmlAttribute(AttributeName = "code")]
		public String Code;

		[XmlAttribute(AttributeName = "name")]
		public String Name;

		[XmlAttribute(AttributeName = "road_short_name")]
		public String RoadShortName;
	}

	public class CargoOwnerInfo_v1_2
	{
		[XmlAttribute(AttributeName = "agent_subcode")]
		public String AgentSubcode;

		[XmlAttribute(AttributeName = "agr_date")]
		public String Agr_date;

		[XmlAttribute(AttributeName = "agr_num")]
		public String Agr_num;

		[XmlAttribute(AttributeName = "agr_type")]
		public String Agr_type;

		[XmlAttribute(AttributeName = "agr_type_name")]
		public String Agr_type_name;

		[XmlAttribute(AttributeName = "branch_unit_num")]
		public String BranchUnitNum;

		[XmlAttribute(AttributeName = "code")]
		public String Code;

		[XmlAttribute(AttributeName = "edrpou")]
		public String Edrpou;

		[XmlAttribute(AttributeName = "name")]
		public String Name;

		[XmlAttribute(AttributeName = "prot_num")]
		public String Prot_num;

		[XmlAttribute(AttributeName = "prot_date")]
		public String Prot_date;
	}

	/// <summary>
	/// XML counterpart of PayerInfoBase. The copy constructor takes only Code and Name from the
	/// given payer.
	/// </summary>
	public class PayerInfo_v1_2 : PayerInfoBase
	{
		public PayerInfo_v1_2()
		{
		}

		public PayerInfo_v1_2(PayerInfoBase payer)
		{
			this.Code = payer.Code;
			this.Name = payer.Name;
		}
	}

	public class Reference_v1_2
	{
		[XmlAttribute(AttributeName = "doc_name")]
		public String DocumentName;

		[XmlAttribute(AttributeName = "form_index")]
		public String FormIndex;

		[XmlAttribute(AttributeName = "num")]
		public String Number;

		[XmlArray(ElementName = "payments", IsNullable = false)]
		[XmlArrayItem(ElementName = "payment", IsNullable = false)]
		public Payment_v1_2[] Payments;
	}

	public class Payment_v1_2
	{
		[XmlAttribute(AttributeName = "code")]
		public String Code;

		[XmlAttribute(AttributeName = "comment")]
		public String Comment;

		[XmlAttribute(AttributeName = "expended_axis")]
		public String ExpendedAxis;

		[XmlAttribute(AttributeName = "expended_cnt_container")]
		public String ExpendedCntContainer;

		[XmlAttribute(AttributeName = "expended_cnt_wagon")]
		public String ExpendedCntWagon;

		[XmlAttribute(AttributeName = "estimate_cost")]
		public String EstimateCost;

		[XmlAttribute(AttributeName = "expended_count")]
		public String ExpendedCount;

		[XmlAttribute(AttributeName = "expended_days")]
		public String ExpendedDays;

		[XmlAttribute(AttributeName = "expended_days_recipient")]
		public String ExpendedDaysRecipient;

		[XmlAttribute(AttributeName = "expended_days_sender")]
		public String ExpendedDaysSender;

		[XmlAttribute(AttributeName = "expended_hours")]
		public String expended_hours;

		[XmlAttribute(AttributeName = "expended_length")]
		public String ExpendedLength;

		[XmlAttribute(AttributeName = "expended_time")]
		public String ExpendedTime;

		[XmlAttribute(AttributeName = "expended_weight")]
		public String ExpendedWeight;

		[XmlAttribute(AttributeName = "name")]
		public String Name;

		[XmlAttribute(AttributeName = "reason")]
		public String Reason;

		[XmlAttribute(AttributeName = "subcode")]
		public String Subcode;

		[XmlAttribute(AttributeName = "sum")]
		public String Sum;

		[XmlAttribute(AttributeName = "unit_sum")]
		public String UnitSum;

		[XmlAttribute(AttributeName = "xrays")]
		public String Xrays;

		/// <summary>
		/// View of the xrays attribute as a boolean. Only the exact string "true" reads as true, so
		/// "True", "1", or a missing attribute read as false.
		/// </summary>
		[XmlIgnore]
		public Boolean XRays
		{
			get { return this.Xrays == @"true"; }
			set { this.Xrays = value ? @"true" : @"false"; }
		}

	}

	public class GU57_v1_2
	{
		[XmlAttribute(AttributeName = "code")]
		public String Code;

		[XmlAttribute(AttributeName = "date")]
		public String Date;

		[XmlAttribute(AttributeName = "name")]
		public String Name;

		[XmlAttribute(AttributeName = "num")]
		public String Num;

		[XmlAttribute(AttributeName = "seria")]
		public String Seria;

		[XmlAttribute(AttributeName = "subcode")]
		public String Subcode;

		[XmlAttribute(AttributeName = "sum")]
		public String Sum;

		public GU57_v1_2()
		{
		}

		public GU57_v1_2(String date, String code, String subcode, String name,
			String sum, String seria, String num)
		{
			this.Date = date;
			this.Code = code;
			this.Subcode = subcode;
			this.Name = name;
			this.Sum = sum;
			this.Seria = seria;
			this.Num = num;
		}
	}

	/// <summary>
	/// Agreement stage: wraps the prior signed document and adds optional client notes and an
	/// optional replacement payer. Those fields are inside this payload, so they are covered by
	/// this layer's signature.
	/// </summary>
	[XmlRoot("agreed", Namespace = @"uz:rwc:fdu-92:1.2")]
	public class AgreedData_v1_2 : BaseData_v1_2
	{
		[XmlElement(ElementName = "efdu92", IsNullable = false)]
		public EFdu92_v1_2 Approving;

		[XmlArray(ElementName = "notes", IsNullable = false)]
		[XmlArrayItem(ElementName = "note", IsNullable = false)]
		public Note[] Notes;

		[XmlElement(ElementName = "payer")]
		public PayerInfo_v1_2 payer;

		#region implemented abstract members of BaseData

		public override byte[] GetCanonicalData()
		{
			return EFdu92_v1_2.MakeCanonical<AgreedData_v1_2>(this);
		}

		public override void Process(EFdu92_v1_2 document, IActor_v1_2 actor)
		{
			actor.Process(document, this);
		}

		/// <summary>
		/// Visits itself before the nested document. CollectSignData relies on this order when it
		/// reverses the list.
		/// </summary>
		public override void ProcessRecur(EFdu92_v1_2 document, IActor_v1_2 actor)
		{
			actor.Process(document, this);
			this.Approving.ProcessRecur(actor);
		}
		#endregion
	}

	/// <summary>
	/// One-side stage: wraps the prior document together with a GU-23 act number and date.
	/// </summary>
	[XmlRoot("one-side", Namespace = @"uz:rwc:fdu-92:1.2")]
	public class OneSideAcceptedData_v1_2 : BaseData_v1_2
	{
		[XmlElement(ElementName = "efdu92", IsNullable = false)]
		public EFdu92_v1_2 Approving;

		[XmlElement(ElementName = "act_gu23", IsNullable = false)]
		public ActGU23 ActGU23;

		[XmlElement(ElementName = "payer")]
		public PayerInfo_v1_2 payer;

		#region implemented abstract members of BaseData

		public override byte[] GetCanonicalData()
		{
			return EFdu92_v1_2.MakeCanonical<OneSideAcceptedData_v1_2>(this);
		}

		public override void Process(EFdu92_v1_2 document, IActor_v1_2 actor)
		{
			actor.Process(document, this);
		}

		public override void ProcessRecur(EFdu92_v1_2 document, IActor_v1_2 actor)
		{
			actor.Process(document, this);
			this.Approving.ProcessRecur(actor);
		}
		#endregion
	}

	/// <summary>
	/// The order follows the chain stages. Each value corresponds to exactly one Data subclass.
	/// </summary>
	public enum Fdu92Status
	{
		Approving,
		Agreed,
		OneSide
	}

	/// <summary>
	/// Visitor contract with one overload per payload type. A new payload type needs a new overload
	/// here and in every actor.
	/// </summary>
	public interface IActor_v1_2
	{
		void Process(EFdu92_v1_2 document, ApprovingData_v1_2 data);
		void Process(EFdu92_v1_2 document, AgreedData_v1_2 data);
		void Process(EFdu92_v1_2 document, OneSideAcceptedData_v1_2 data);
	}

	/// <summary>
	/// Version-neutral operations that callers use on a document. ChangePayer returns a new
	/// document rather than changing the receiver.
	/// </summary>
	public interface IEFdu92
	{
		Fdu92Status GetStatus();

		Byte[] GetCanonicalData();
		Byte[] GetSignature();
		void SetSignature(byte[] signature);

		IEFdu92 ChangePayer(PayerInfoBase new_payer);

		Byte[] ToBytes(Encoding encoding, Boolean indent, Boolean omit_xml_delcaration);


        List<SignData> CollectSignData();
	    void GetSummaryInfo(out String number, out String date, out String total_sum,
            out String stn, out String stn_name, out String cargo_owner, out String cargo_owner_name,
            out String payer, out String payer_name);


    }

	/// <summary>
	/// Visitor contract of the same shape for the v1.1 document types.
	/// </summary>
	public interface IActor_v1_1
	{
		void Process(EFdu92_v1_1 document, ApprovingData_v1_1 data);
		void Process(EFdu92_v1_1 document, AgreedData_v1_1 data);
		void Process(EFdu92_v1_1 document, OneSideAcceptedData_v1_1 data);
	}

	/// <summary>
	/// Visitor contract of the same shape for the unversioned document types.
	/// </summary>
	public interface IActor
	{
		void Process(EFdu92 document, ApprovingData data);
		void Process(EFdu92 document, AgreedData data);
		void Process(EFdu92 document, OneSideAcceptedData data);
	}

}
