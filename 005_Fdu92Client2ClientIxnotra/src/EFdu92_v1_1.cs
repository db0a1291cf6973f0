/*
 * Models a version 1.1 fdu-92 package as a chain of nested XML documents. An approving body can be
 * wrapped by a one-side document that carries a GU-23 act, and either of those can be wrapped by
 * an agreed document that carries client notes; each level holds its own signature. XmlSerializer
 * maps the three data kinds to element names, and ToBytes and Load move whole packages to and from
 * bytes. Signatures cover MakeCanonical output, which serializes only one level's data and then
 * applies C14N. Status, previous-document and signature collection use actor objects: Process
 * visits one level, and ProcessRecur walks inward to the approving body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Security.Cryptography.Xml;
using LordaLia.CryptoDoc.Fdu92.Ixnotra;

namespace LordaLia.CryptoDoc.Fdu92
{
	/// <summary>
	/// Представляет фди-92 пакета версии 1.1
	/// </summary>
	[XmlRoot("efdu92", Namespace = "uz:rwc:fdu-92:1.1")]
	public class EFdu92_v1_1 : IEFdu92
	{
		/// <summary>
		/// ToBytes writes this as the default, unprefixed namespace, so elements carry no prefix.
		/// The same literal is repeated in the XmlRoot attributes in this file, and all of them
		/// must change together.
		/// </summary>
		public static readonly string RootNamespace = "uz:rwc:fdu-92:1.1";

		/// <summary>
		/// Если может принимать три вида классов: 
		/// ApprovingData		- только что созданный и еще не согласованный 
		/// AgreedData			- только что согласованный
		/// OneSideAcceptedData - 
		/// </summary>
		[XmlElement(ElementName = "one-side", Type = typeof(OneSideAcceptedData_v1_1))]
		[XmlElement(ElementName = "agreed", Type = typeof(AgreedData_v1_1))]
		[XmlElement(ElementName = "approving", Type = typeof(ApprovingData_v1_1))]
		public BaseData_v1_1 Data;

		/// <summary>
		/// Holds the signature over this level's canonical data. It is not part of this level's
		/// GetCanonicalData output, but a wrapping agreed or one-side level serializes this whole
		/// document, signature included, into its own canonical bytes. XmlSerializer writes the
		/// bytes as base64, and a null array is omitted.
		/// </summary>
		[XmlElement(ElementName = "signature", IsNullable = false)]
		public byte[] Signature;

        public byte[] GetSignature()
        {
            return Signature;
        }
        public void SetSignature(byte[] signature)
        {
            Signature = signature;
        }
        /// <summary>
        /// Delegates to the current Data, so Data must be set first. The result is the byte
        /// sequence that this level's Signature is computed over.
        /// </summary>
        public byte[] GetCanonicalData()
		{
			return Data.GetCanonicalData();
		}

		/// <summary>
		/// Serializes the full package, with nested levels and their signatures, using the caller's
		/// encoding, indentation and declaration choice. No C14N step is applied, so these bytes
		/// are for transport, while signing uses GetCanonicalData.
		/// </summary>
		public byte[] ToBytes(Encoding encoding, bool indent, bool omit_xml_delcaration)
		{
			using (MemoryStream encoded_doc = new MemoryStream())
			{
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				ns.Add("", RootNamespace);

				XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
				xmlWriterSettings.Indent = indent;
				xmlWriterSettings.OmitXmlDeclaration = omit_xml_delcaration;
				xmlWriterSettings.Encoding = encoding;

				// The writer is disposed before ToArray so that its buffered output is flushed
				// into the stream; reading the stream earlier could return truncated XML.
				using(XmlWriter writer = XmlWriter.Create(encoded_doc, xmlWriterSettings))
				{					
					// GetType resolves to this class, so the serializer knows the three data
					// element names declared on the Data field.
					XmlSerializer xml = new XmlSerializer(this.GetType(), RootNamespace);
					xml.Serialize(writer, this, ns);
				}
                byte[] bytes = encoded_doc.ToArray();
                return bytes;
			}
		}

		/// <summary>
		/// Both shorter overloads fall through to the three-argument form. With null settings,
		/// XmlReader.Create reads without schema validation.
		/// </summary>
		public static EFdu92_v1_1 Load(byte[] efdu92_bytes)
		{
			return Load(efdu92_bytes, null, null);
		}

		public static EFdu92_v1_1 Load(byte[] efdu92_bytes, XmlSchemaSet schema_set)
		{
			return Load(efdu92_bytes, schema_set, null);
		}

		public static EFdu92_v1_1 Load(byte[] efdu92_bytes, XmlSchemaSet schema_set, ValidationEventHandler handler)
		{
			XmlReaderSettings xmlReaderSettings = null;
			// Validation is switched on only when a schema set is given; a handler passed without
			// a schema set is ignored. With a schema set but no handler, validation errors surface
			// as XmlSchemaValidationException from Deserialize instead of reaching a callback.
			if (schema_set != null)
			{
				xmlReaderSettings = new XmlReaderSettings();
				xmlReaderSettings.Schemas = schema_set;
				xmlReaderSettings.ValidationType = ValidationType.Schema;
				if (handler != null)
				{
					xmlReaderSettings.ValidationEventHandler += handler;
				}
			}

            XmlSerializer xml = new XmlSerializer(typeof(EFdu92_v1_1));

			using (MemoryStream encoded_doc = new MemoryStream(efdu92_bytes))
			{
				using (XmlReader reader = XmlReader.Create(encoded_doc, xmlReaderSettings))
				{
					// The element name under efdu92 selects the Data type. For example, <agreed>
					// becomes AgreedData_v1_1, whose nested efdu92 is deserialized the same way
					// down to <approving>.
					EFdu92_v1_1 fdu92 = (EFdu92_v1_1)xml.Deserialize(reader);
					return fdu92;
				}
			}
		}

		/// <summary>
		/// Looks only at the outermost level. An agreed document wrapping a one-side document
		/// reports Agreed, because Process does not descend.
		/// </summary>
		public Fdu92Status Status
		{
			get
			{
				StatusExtractor_v1_1 actor = new StatusExtractor_v1_1();
				Process(actor);
				return actor.Result;
			}
		}

        public Fdu92Status GetStatus()
        {
            return Status;
        }

        /// <summary>
        /// Returns the document directly wrapped by this one, or null when this level is the
        /// approving body. Calling it repeatedly walks agreed, then one-side, then approving, then
        /// null.
        /// </summary>
        public EFdu92_v1_1 GetPrevDoc()
		{
			PrevExtractor_v1_1 actor = new PrevExtractor_v1_1();
			Process(actor);
			return actor.Result;
		}

		/// <summary>
		/// ProcessRecur visits outer levels before inner ones, for example agreed, one-side,
		/// approving. Reversing that list yields approving, one-side, agreed, so the innermost body
		/// comes first.
		/// </summary>
		public List<SignData> CollectSignData()
		{
			Collector_v1_1 actor = new Collector_v1_1();
			ProcessRecur(actor);

			List<SignData> result = actor.Result;
			result.Reverse();

			return result;
		}

		/// <summary>
		/// Извлекает из любого вида фду-92 следующую информацию:
		/// - номер накладной
		/// - дата накладной
		/// - полная сумма
		/// - код ст-ции отпр
		/// - название ст-ции отпр
		/// - код гр-оотправителя
		/// - название гр-оотправителя
		/// - код плательщика
		/// - название плательщика
		/// </summary>
		public void GetSummaryInfo(out string number,
									out string date,
									out string total_sum,
									out string stn,
									out string stn_name,									
									out string cargo_owner,
									out string cargo_owner_name,									
									out string payer,
									out string payer_name)
		{
			// Every output starts as null and stays null when the body or the matching section is
			// absent, so callers must handle null for each field separately.
			number = null;
			date = null;
			total_sum = null;
			stn = null;
			stn_name = null;
			cargo_owner = null;
			cargo_owner_name = null;
			payer = null;
			payer_name = null;
			Fdu92Base_v1_1 fdu92Body = null;

			// Descends at most two levels to reach the approving body. An agreed level may wrap
			// either a one-side document or an approving one directly, and a one-side level wraps
			// the approving one.
			if (this.Data != null)
			{
				if (this.Data is ApprovingData_v1_1)
				{
					fdu92Body = (this.Data as ApprovingData_v1_1).doc;
				}
				else if (this.Data is AgreedData_v1_1)
				{
					EFdu92_v1_1 inner = (this.Data as AgreedData_v1_1).Approving;
					if (inner.Data is OneSideAcceptedData_v1_1)
					{
						inner = (inner.Data as OneSideAcceptedData_v1_1).Approving;
					}
					fdu92Body = (inner.Data as ApprovingData_v1_1).doc;
				}
				else if (this.Data is OneSideAcceptedData_v1_1)
				{
					fdu92Body = ((this.Data as OneSideAcceptedData_v1_1).Approving.Data as ApprovingData_v1_1).doc;
				}
			}
			if (fdu92Body != null)
			{
				if (fdu92Body.General != null)
				{
					number = fdu92Body.General.Number;
					date = fdu92Body.General.Date;
					total_sum = fdu92Body.General.Sum;
				}
				if (fdu92Body.Station != null)
				{
					stn = fdu92Body.Station.Code;
					stn_name = fdu92Body.Station.Name;
				}
				if (fdu92Body.CargoOwner != null)
				{
					cargo_owner = fdu92Body.CargoOwner.Code;
					cargo_owner_name = fdu92Body.CargoOwner.Name;
				}
				if (fdu92Body.Payer != null)
				{
					payer = fdu92Body.Payer.Code;
					payer_name = fdu92Body.Payer.Name;
				}
			}
		}

		/// <summary>
		/// Добавляет в исходный документ новый фду-92, который наследует весь контент
		/// переданного документа, и добавляет в него новую секцию "замечания клиента"
		/// </summary>
		public static EFdu92_v1_1 AddNotes(EFdu92_v1_1 source, Note[] notes)
		{
			// An existing agreed level is edited in place and the same instance is returned, so
			// that level's canonical data changes. Notes can be set only once on each agreed
			// level.
			if (source.Data != null && source.Data.GetType() == typeof(AgreedData_v1_1))
			{
				AgreedData_v1_1 ad = source.Data as AgreedData_v1_1;
				if (ad.Notes != null)
				{
					throw new EFdu92Exception("В документе ФДУ-92 уже установлены замечания клиента.");
				}
				ad.Notes = notes;
				return source;
			}
			else
			{
				// Any other source is wrapped in a new agreed document whose Signature stays null
				// until SetSignature is called.
				EFdu92_v1_1 result = new EFdu92_v1_1();
				AgreedData_v1_1 ad = new AgreedData_v1_1();
				result.Data = ad;
				ad.Approving = source;
				ad.Notes = notes;
				return result;				
			}
		}

        /// <summary>
		/// Добавляет в исходный документ новый фду-92, который наследует весь контент
		/// переданного документа, и добавляет в него новую секцию - номер и дата ГУ-23
		/// </summary>
		public static EFdu92_v1_1 AddActGu23(EFdu92_v1_1 source, string act_num, string act_date)
		{
			// On a one-side level, the act is created if it is missing and its number and date are
			// overwritten in place, so repeated calls keep the last values.
			if (source.Data != null && source.Data.GetType() == typeof(OneSideAcceptedData_v1_1))
			{
				OneSideAcceptedData_v1_1 ad = source.Data as OneSideAcceptedData_v1_1;
				if (ad.ActGU23 == null)
                {
					ad.ActGU23 = new ActGU23();
				}
				ad.ActGU23.Num = act_num;
				ad.ActGU23.Date = act_date;
				return source;
			}
			else if (source.Data.GetType() == typeof(ApprovingData_v1_1))
			{
				// An approving source is wrapped in a new one-side document that has no signature
				// yet. Agreed sources reach the exception below.
				EFdu92_v1_1 result = new EFdu92_v1_1();
				OneSideAcceptedData_v1_1 ad = new OneSideAcceptedData_v1_1();
				result.Data = ad;
				ad.ActGU23 = new ActGU23();
				ad.ActGU23.Num = act_num;
				ad.ActGU23.Date = act_date;
				ad.Approving = source;
				return result;
			}
			else
			{
				throw new EFdu92Exception(
					"Акты ГУ-23 можно добавлять только к документу, предложенному на согласование (тег document).");
			}
		}
		/// <summary>
		/// Visits only this level: Data calls the actor overload that matches its concrete type.
		/// </summary>
		internal void Process(IActor_v1_1 actor)
		{
			Data.Process(this, actor);
		}

		/// <summary>
		/// Visits this level and then each nested document inward, until an approving body ends the
		/// walk.
		/// </summary>
		internal void ProcessRecur(IActor_v1_1 actor)
		{
			Data.ProcessRecur(this, actor);
		}

		/// <summary>
		/// Produces the bytes that signatures cover. T is serialized with its own XmlRoot as the
		/// root element, with no indentation, no declaration and no byte-order mark. The result is
		/// then run through C14N, so equal content always yields identical bytes.
		/// </summary>
		internal static byte[] MakeCanonical<T>(T document)
		{
			using (MemoryStream doc = new MemoryStream())
			{
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				ns.Add("", EFdu92.RootNamespace);

				XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
				xmlWriterSettings.Indent = false;
				xmlWriterSettings.OmitXmlDeclaration = true;
				xmlWriterSettings.Encoding = new UTF8Encoding(false);

				using (XmlWriter writer = XmlWriter.Create(doc, xmlWriterSettings))
				{					
					XmlSerializer xml = new XmlSerializer(typeof(T), EFdu92.RootNamespace);
					xml.Serialize(writer, document, ns);
				}

				// The false argument leaves comments out of the canonical output.
				XmlDsigC14NTransform signedInfoTransform = new XmlDsigC14NTransform(false);				
				// Serialization left the stream position at the end; rewinding lets the transform
				// read the whole document rather than nothing.
				doc.Seek(0, System.IO.SeekOrigin.Begin);                            
				signedInfoTransform.LoadInput(doc);

				using (MemoryStream canonicalized = signedInfoTransform.GetOutput(typeof(MemoryStream)) as MemoryStream)
				{
					byte[] buffer = canonicalized.ToArray();
					return buffer;
				}
			}
		}

        /// <summary>
        /// Payer changes are not supported in this version, and every call throws.
        /// </summary>
        public IEFdu92 ChangePayer(PayerInfoBase new_payer)
        {
            throw new Exception("The method does not supported for EFDU92 version 1.1.");
        }
    }

	/// <summary>
	/// Each subclass stands for one element kind and calls the matching IActor_v1_1 overload. This
	/// gives actors type-specific handling without casts.
	/// </summary>
	public abstract class BaseData_v1_1
	{
		public abstract byte[] GetCanonicalData();
		public abstract void Process(EFdu92_v1_1 document, IActor_v1_1 actor);
		public abstract void ProcessRecur(EFdu92_v1_1 document, IActor_v1_1 actor);
	}

	/// <summary>
	/// Records the status of the single level it is called on; Result keeps the value from the last
	/// visit.
	/// </summary>
	internal class StatusExtractor_v1_1 : IActor_v1_1
	{
		public Fdu92Status Result;

		public void Process(EFdu92_v1_1 document, ApprovingData_v1_1 data)
		{
			Result = Fdu92Status.Approving;
		}

		public void Process(EFdu92_v1_1 document, AgreedData_v1_1 data)
		{
			Result = Fdu92Status.Agreed;
		}

		public void Process(EFdu92_v1_1 document, OneSideAcceptedData_v1_1 data)
		{
			Result = Fdu92Status.OneSide;
		}
	}

	/// <summary>
	/// Result becomes the wrapped document, or null for an approving level, which wraps nothing.
	/// </summary>
	internal class PrevExtractor_v1_1 : IActor_v1_1
	{
		public EFdu92_v1_1 Result = null;

		public void Process(EFdu92_v1_1 document, ApprovingData_v1_1 data)
		{
			Result = null;
		}

		public void Process(EFdu92_v1_1 document, AgreedData_v1_1 data)
		{
			Result = data.Approving;
		}

		public void Process(EFdu92_v1_1 document, OneSideAcceptedData_v1_1 data)
		{
			Result = data.Approving;
		}
	}

	/// <summary>
	/// Each entry pairs a level's status with the signature stored on the document holding that
	/// level and with the canonical bytes that signature covers.
	/// </summary>
	internal class Collector_v1_1 : IActor_v1_1
	{
		public List<SignData> Result = new List<SignData>();

		public void Process(EFdu92_v1_1 document, ApprovingData_v1_1 data)
		{
			Result.Add(new SignData(Fdu92Status.Approving, document.Signature, document.GetCanonicalData()));
		}

		public void Process(EFdu92_v1_1 document, AgreedData_v1_1 data)
		{
			Result.Add(new SignData(Fdu92Status.Agreed, document.Signature, document.GetCanonicalData()));
		}

		public void Process(EFdu92_v1_1 document, OneSideAcceptedData_v1_1 data)
		{
			Result.Add(new SignData(Fdu92Status.OneSide, document.Signature, document.GetCanonicalData()));
		}
	}

	[XmlRoot("approving", Namespace = "uz:rwc:fdu-92:1.1")]
	public class ApprovingData_v1_1 : BaseData_v1_1
	{
		[XmlElement(ElementName="fdu92", IsNullable = false)]
		public Fdu92Base_v1_1 doc;

		/// <summary>
		/// The canonical form starts at the approving element, so the wrapping efdu92 element and
		/// its signature are left out.
		/// </summary>
		public override byte[] GetCanonicalData()
		{
			return EFdu92_v1_1.MakeCanonical<ApprovingData_v1_1>(this);
		}

		public override void Process(EFdu92_v1_1 document, IActor_v1_1 actor)
		{
			actor.Process(document, this);
		}

		/// <summary>
		/// Approving is the innermost level, so the recursion stops here.
		/// </summary>
		public override void ProcessRecur(EFdu92_v1_1 document, IActor_v1_1 actor)
		{
			actor.Process(document, this);
		}
	}

    /// <summary>
    /// Holds the waybill body. Because the arrays are marked IsNullable false, a null array is
    /// omitted from the XML rather than written as nil.
    /// </summary>
    public class Fdu92Base_v1_1
    {
        [XmlElement(ElementName = "general")]
        public GeneralInfo_v1_1 General;
        [XmlElement(ElementName = "station")]
        public StationInfo_v1_1 Station;
        [XmlElement(ElementName = "cargo-owner")]
        public CargoOwnerInfo_v1_1 CargoOwner;
        [XmlElement(ElementName = "payer")]
        public PayerInfo_v1_1 Payer;
        [XmlArray(ElementName = "references", IsNullable = false)]
        [XmlArrayItem(ElementName = "reference", IsNullable = false)]
        public Reference_v1_1[] References;
        [XmlArray(ElementName = "gu57s", IsNullable = false)]
        [XmlArrayItem(ElementName = "gu57", IsNullable = false)]
        public GU57_v1_1[] GU57s;
        }

	public class GeneralInfo_v1_1
	{
		[XmlAttribute(AttributeName = "auditor_sign")]
		public string Auditor_sign;
		[XmlAttribute(AttributeName = "date")]
		public string Date;
		[XmlAttribute("expl_needs")]
		public string Expl_needs;
		[XmlAttribute(AttributeName = "num")]
		public string Number;
		[XmlAttribute(AttributeName = "payment_kind")]
		public Fdu92PaymentKind PaymentKind;
		[XmlAttribute(AttributeName = "sum")]
		public string Sum;
	}

	public class StationInfo_v1_1
	{
		[XmlAttribute(AttributeName = "code")]
		public string Code;
		[XmlAttribute(AttributeName = "name")]
		public string Name;
		[XmlAttribute(AttributeName = "road_short_name")]
		public string RoadShortName;
	}

	public class CargoOwnerInfo_v1_1
	{
		[XmlAttribute(AttributeName = "code")]
		public string Code;
		[XmlAttribute(AttributeName = "name")]
		public string Name;
		[XmlAttribute(AttributeName = "agent_subcode")]
		public string AgentSubcode;
		[XmlAttribute(AttributeName = "edrpou")]
		public string Edrpou;
		[XmlAttribute(AttributeName = "branch_unit_num")]
		public string BranchUnitNum;
	}

    public class PayerInfoBase
    {
        [XmlAttribute(AttributeName = "code")]
        public string Code;
        [XmlAttribute(AttributeName = "name")]
        public string Name;
    }

    public class PayerInfo_v1_1 : PayerInfoBase
    {
    }

	public class Reference_v1_1
	{
		[XmlAttribute(AttributeName = "num")]
		public string Number;
		[XmlAttribute(AttributeName = "doc_name")]
		public string DocumentName;
		[XmlAttribute(AttributeName = "form_index")]
		public string FormIndex;
		[XmlArray(ElementName = "payments", IsNullable = false)]
		[XmlArrayItem(ElementName = "payment", IsNullable = false)]
		public Payment_v1_1[] Payments;
	}

	public class Payment_v1_1
	{
		[XmlAttribute(AttributeName = "code")]
		public string Code;
		[XmlAttribute(AttributeName = "subcode")]
		public string Subcode;
		[XmlAttribute(AttributeName = "name")]
		public string Name;
		[XmlAttribute(AttributeName = "reason")]
		public string Reason;
		[XmlAttribute(AttributeName = "unit_sum")]
		public string UnitSum;
		[XmlAttribute(AttributeName = "sum")]
		public string Sum;
		[XmlAttribute(AttributeName = "comment")]
		public string Comment;
		[XmlAttribute(AttributeName = "expended_count")]
		public string ExpendedCount;
		[XmlAttribute(AttributeName = "expended_weight")]
		public string ExpendedWeight;
		[XmlAttribute(AttributeName = "expended_cnt_wagon")]
		public string ExpendedCntWagon;
		[XmlAttribute(AttributeName = "expended_cnt_container")]
		public string ExpendedCntContainer;
		[XmlAttribute(AttributeName = "expended_axis")]
		public string ExpendedAxis;
		[XmlAttribute(AttributeName = "expended_length")]
		public string ExpendedLength;
		[XmlAttribute(AttributeName = "expended_days")]
		public string ExpendedDays;
		[XmlAttribute(AttributeName = "expended_time")]
		public string ExpendedTime;
		[XmlAttribute(AttributeName = "expended_days_sender")]
		public string ExpendedDaysSender;
		[XmlAttribute(AttributeName = "expended_days_recipient")]
		public string ExpendedDaysRecipient;
		[XmlAttribute(AttributeName = "estimate_cost")]
		public string EstimateCost;
		[XmlAttribute(AttributeName = "xrays")]
		public string Xrays;

        [XmlIgnore]
		public bool XRays
		{
			// Any value other than exactly "true", including null or "True", reads as false; the
			// setter writes only "true" or "false".
			get { return Xrays == "true"; }
			set { Xrays = value ? "true" : "false"; }
		}
        [XmlAttribute(AttributeName = "expended_hours")]
		public string expended_hours;
	}

	public class GU57_v1_1
	{
		[XmlAttribute(AttributeName = "date")]
		public string Date;
		[XmlAttribute(AttributeName = "code")]
		public string Code;
		[XmlAttribute(AttributeName = "subcode")]
		public string Subcode;
		[XmlAttribute(AttributeName = "name")]
		public string Name;
		[XmlAttribute(AttributeName = "sum")]
		public string Sum;
		[XmlAttribute(AttributeName = "seria")]
		public string Seria;
		[XmlAttribute(AttributeName = "num")]
		public string Num;

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to create instances while
		/// reading.
		/// </summary>
		public GU57_v1_1()
		{
		}

		public GU57_v1_1(string date, string code, string subcode, string name, string sum, string seria, string num)
		{
			Date = date;
			Code = code;
			Subcode = subcode;
			Name = name;
			Sum = sum;
			Seria = seria;
			Num = num;
		}
	}

	[XmlRoot("agreed", Namespace = "uz:rwc:fdu-92:1.1")]
	public class AgreedData_v1_1 : BaseData_v1_1
	{
		[XmlElement(ElementName = "efdu92", IsNullable = false)]
		public EFdu92_v1_1 Approving;

		[XmlArray(ElementName = "notes", IsNullable = false)]
		[XmlArrayItem(ElementName = "note", IsNullable = false)]
		public Note[] Notes;

		/// <summary>
		/// The canonical bytes start at the agreed element and include the wrapped document
		/// together with its signature, so signing this level also covers the inner signature.
		/// </summary>
		public override byte[] GetCanonicalData()
		{
			return EFdu92_v1_1.MakeCanonical<AgreedData_v1_1>(this);
		}

		public override void Process(EFdu92_v1_1 document, IActor_v1_1 actor)
		{
			actor.Process(document, this);
		}

		/// <summary>
		/// Visits this level before the wrapped document, which gives the outer-to-inner order that
		/// CollectSignData reverses. Approving must be set.
		/// </summary>
		public override void ProcessRecur(EFdu92_v1_1 document, IActor_v1_1 actor)
		{
			actor.Process(document, this);
			Approving.ProcessRecur(actor);
		}
	}

	[XmlRoot("one-side", Namespace = "uz:rwc:fdu-92:1.1")]
	public class OneSideAcceptedData_v1_1 : BaseData_v1_1
	{
		[XmlElement(ElementName = "efdu92", IsNullable = false)]
		public EFdu92_v1_1 Approving;

		/// <summary>
		/// Filled by AddActGu23; a null act is omitted from the XML.
		/// </summary>
		[XmlElement(ElementName = "act_gu23", IsNullable = false)]
		public ActGU23 ActGU23;

		public override byte[] GetCanonicalData()
		{
			return EFdu92_v1_1.MakeCanonical<OneSideAcceptedData_v1_1>(this);
		}

		public override void Process(EFdu92_v1_1 document, IActor_v1_1 actor)
		{
			actor.Process(document, this);
		}

		public override void ProcessRecur(EFdu92_v1_1 document, IActor_v1_1 actor)
		{
			actor.Process(document, this);
			// Continues the walk into the wrapped document, which is normally the approving body
			// where the recursion ends.
			Approving.ProcessRecur(actor);
		}
	}
}
