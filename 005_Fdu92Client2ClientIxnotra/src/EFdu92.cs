/*
 * Models an FDU-92 document (version 1.0 of its XML format) that nests its own earlier stages. An
 * approving document can be wrapped by an agreed envelope carrying notes, or by a one-side
 * envelope carrying a GU-23 act, and each layer carries its own signature. Visitor classes walk
 * the nesting through BaseData.Process/ProcessRecur to read the status, the previous stage or
 * every signature with its canonical bytes. EFdu92Manager tries the v1_2, v1_1 and v1.0 formats in
 * that order, and then routes each operation to the matching type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography.Xml;
using System.Xml.Schema;
using System.Security.Cryptography;

namespace LordaLia.CryptoDoc.Fdu92
{
    #region Объектная модель ФДУ-92
    /// <summary>
    /// Root element of the 1.0 format. Data holds exactly one stage body, and Signature is the
    /// signature over that body's canonical bytes.
    /// </summary>
    [XmlRoot("efdu92", Namespace="uz:rwc:fdu-92:1.0")]
    public class EFdu92: IEFdu92
    {
        /// <summary>
        /// Namespace used both for the XmlRoot attributes and as the default (unprefixed) namespace
        /// when serializing, so written and canonical XML carry no prefix.
        /// </summary>
        public static readonly string RootNamespace = "uz:rwc:fdu-92:1.0";

        /// <summary>
        /// The element name decides the concrete subclass on read and write: approving, agreed or
        /// one-side map to ApprovingData, AgreedData or OneSideAcceptedData.
        /// </summary>
        [XmlElement(ElementName = "approving", Type=typeof(ApprovingData))]
        [XmlElement(ElementName = "agreed", Type = typeof(AgreedData))]
        [XmlElement(ElementName = "one-side", Type = typeof(OneSideAcceptedData))]
        public BaseData Data;

        /// <summary>
        /// XmlSerializer writes a byte array as base64 text. While the field is null the element is
        /// left out, which is the state of a freshly wrapped envelope until SetSignature is called.
        /// </summary>
        [XmlElement(ElementName = "signature", IsNullable = false)]
        public Byte[] Signature = null;

        public byte[] GetSignature()
        {
            return this.Signature;
        }
        public void SetSignature(byte[] signature)
        {
            this.Signature = signature;
        }
       
        
        /// <summary>
        /// Canonicalizes only the Data body, so this document's own Signature is never part of the
        /// bytes it signs. For nested stages, the inner document and its signature are included.
        /// </summary>
        public Byte[] GetCanonicalData()
        {
            return Data.GetCanonicalData();
        }


        /// <summary>
        /// Full serialization for transport or storage, using caller-chosen encoding and
        /// formatting. This output is not the signed form, which is always built by
        /// GetCanonicalData.
        /// </summary>
        public byte[] ToBytes(Encoding encoding, bool indent, bool omit_xml_delcaration)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Mapping the empty prefix to the root namespace makes elements unprefixed, with
                // no extra xmlns declarations.
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add("", EFdu92.RootNamespace);

                XmlWriterSettings writer_settings = new XmlWriterSettings();
                writer_settings.Indent = indent;
                writer_settings.OmitXmlDeclaration = omit_xml_delcaration;
                writer_settings.Encoding = encoding;

                using (XmlWriter writer = XmlWriter.Create(stream, writer_settings))
                {
                    // The runtime type is used so that a subclass instance would be serialized
                    // with its own members.
                    XmlSerializer serializer = new XmlSerializer(this.GetType(), EFdu92.RootNamespace);
                    serializer.Serialize(writer, this, ns);
                }
                // ToArray is called after the writer's using block has ended, so the writer has
                // been flushed and the stream holds the complete document.
                return stream.ToArray();
            }
        }

        public static EFdu92 Load(byte[] efdu92_bytes)
        {
            return EFdu92.Load(efdu92_bytes, null, null);
        }
        public static EFdu92 Load(byte[] efdu92_bytes, System.Xml.Schema.XmlSchemaSet schema_set)
        {
            return EFdu92.Load(efdu92_bytes, schema_set, null);
        }

        /// <summary>
        /// Validation is off when schema_set is null, and the handler is ignored in that case. When
        /// a schema set is given and handler is null, validation errors surface as exceptions from
        /// Deserialize.
        /// </summary>
        public static EFdu92 Load(byte[] efdu92_bytes, System.Xml.Schema.XmlSchemaSet schema_set, System.Xml.Schema.ValidationEventHandler handler)
        {
            // A null settings value makes XmlReader.Create use its defaults, with no schema
            // validation.
            XmlReaderSettings settings = null;
            if (schema_set != null)
            {
                settings = new XmlReaderSettings();
                settings.Schemas = schema_set;
                settings.ValidationType = ValidationType.Schema;
                if (handler != null)
                {
                    // With a handler attached, validation problems are reported to it and reading
                    // continues instead of throwing.
                    settings.ValidationEventHandler += handler;
                }
            }
            // Deserialize throws InvalidOperationException when the root is not efdu92 in the 1.0
            // namespace. EFdu92Manager relies on this to fall through between format versions.
            XmlSerializer serializer = new XmlSerializer(typeof(EFdu92));
            using (MemoryStream stream = new MemoryStream(efdu92_bytes))
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                EFdu92 document = (EFdu92)serializer.Deserialize(reader);
                return document;
            }
        }

        /// <summary>
        /// Dispatches on the concrete type of Data through StatusExtractor, which yields Approving,
        /// Agreed or OneSide. Only the outermost layer is inspected.
        /// </summary>
        public Fdu92Status Status
        {
            get
            {
                StatusExtractor actor = new StatusExtractor();
                this.Process(actor);
                return actor.Result;
            }
        }
        public Fdu92Status GetStatus()
        {
            return this.Status;
        }
        /// <summary>
        /// Returns the document wrapped by this envelope: null for an approving document, the inner
        /// EFdu92 for agreed or one-side.
        /// </summary>
        public EFdu92 GetPrevDoc()
        {
            PrevExtractor actor = new PrevExtractor();
            this.Process(actor);
            return actor.Result;
        }

        /// <summary>
        /// ProcessRecur visits the outermost layer first and then descends. Reversing the list puts
        /// the innermost stage first. Example: agreed wrapping approving is collected as [Agreed,
        /// Approving] and returned as [Approving, Agreed].
        /// </summary>
        public List<SignData> CollectSignData()
        {
            Collector collector = new Collector();
            this.ProcessRecur(collector);
            List<SignData> result = collector.Result;
            result.Reverse();
            return result;
        }

        /// <summary>
        /// Every out value starts null and stays null when the matching part of the approving body
        /// is missing. All values are taken from the approving body, however deeply it is wrapped.
        /// </summary>
        public void GetSummaryInfo(out string number, out string date, out string total_sum, out string stn, out string stn_name, out string cargo_owner, out string cargo_owner_name, out string payer, out string payer_name)
        {
            number = null;
            date = null;
            total_sum = null;
            stn = null;
            stn_name = null;
            cargo_owner = null;
            cargo_owner_name = null;
            payer = null;
            payer_name = null;

            // Locates the approving body. It is read directly from an approving document, or from
            // one or two wrappers down, e.g. agreed → one-side → approving.
            Fdu92Base fdu_base = null;
            if (this.Data != null)
            {
                if (this.Data is ApprovingData)
                {
                    fdu_base = (this.Data as ApprovingData).doc;
                }
                else if (this.Data is AgreedData)
                {
                    EFdu92 approving = (this.Data as AgreedData).Approving;
                    // An agreed envelope may wrap a one-side envelope instead of the approving
                    // document, so one extra layer is unwrapped here.
                    if (approving.Data is OneSideAcceptedData)
                    {
                        approving = (approving.Data as OneSideAcceptedData).Approving;
                    }
                    fdu_base = ((ApprovingData)approving.Data).doc;
                }

                else if (this.Data is OneSideAcceptedData)
                {
                    fdu_base = ((ApprovingData)(this.Data as OneSideAcceptedData).Approving.Data).doc;
                }

                if (fdu_base != null)
                {
                    if (fdu_base.General != null)
                    {
                        number = fdu_base.General.Number;
                        date = fdu_base.General.Date;
                        total_sum = fdu_base.General.Sum;
                    }
                    if (fdu_base.Station != null)
                    {
                        stn = fdu_base.Station.Code;
                        stn_name = fdu_base.Station.Name;
                    }
                    if (fdu_base.CargoOwner != null)
                    {
                        cargo_owner = fdu_base.CargoOwner.Code;
                        cargo_owner_name = fdu_base.CargoOwner.Name;
                    }
                    if (fdu_base.Payer != null)
                    {
                        payer = fdu_base.Payer.Code;
                        payer_name = fdu_base.Payer.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Two cases. If source is already agreed, the notes are set on it in place and the same
        /// object is returned. Otherwise a new agreed envelope wrapping source is returned, with a
        /// null Signature that must be set before it is sent.
        /// </summary>
        public static EFdu92 AddNotes(EFdu92 source, Note[] notes)
        {
            if (source.Data != null && source.Data.GetType() == typeof(AgreedData))
            {
                AgreedData data = source.Data as AgreedData;
                // Notes can be set only once per agreed layer; a second call on the same document
                // throws instead of replacing them.
                if (data.Notes != null)
                {
                    throw new EFdu92Exception("В документе ФДУ-92 уже установлены замечания клиента.");
                }
                data.Notes = notes;
                return source;
            }
            else
            {
                // Any non-agreed stage is wrapped here, including a one-side document, which
                // produces agreed → one-side → approving.
                EFdu92 a_doc = new EFdu92();
                AgreedData a_data = new AgreedData();
                a_doc.Data = a_data;
                a_data.Approving = source;
                a_data.Notes = notes;
                return a_doc;
            }
        }

        /// <summary>
        /// A one-side document is updated in place, and any existing act number and date are
        /// overwritten. An approving document gets a new one-side envelope. Any other stage, such
        /// as agreed, throws.
        /// </summary>
        public static EFdu92 AddActGu23(EFdu92 source, string act_num, string act_date)
        {
            if (source.Data != null && source.Data.GetType() == typeof(OneSideAcceptedData))
            {
                OneSideAcceptedData data = source.Data as OneSideAcceptedData;
                // A one-side body read from XML may lack the act element, so it is created before
                // its fields are assigned.
                if (data.ActGU23 == null)
                {
                    data.ActGU23 = new ActGU23();
                }
                data.ActGU23.Num = act_num;
                data.ActGU23.Date = act_date;
                return source;
            }
            else
            {
                if (source.Data.GetType() != typeof(ApprovingData))
                {
                    throw new EFdu92Exception("Акты ГУ-23 можно добавлять только к документу, предложенному на согласование (тег document).");
                }
                // The new envelope starts unsigned; its signature covers the wrapped approving
                // document including that document's signature.
                EFdu92 a_doc = new EFdu92();
                OneSideAcceptedData a_data = new OneSideAcceptedData();
                a_doc.Data = a_data;
                a_data.ActGU23 = new ActGU23();
                a_data.ActGU23.Num = act_num;
                a_data.ActGU23.Date = act_date;
                a_data.Approving = source;
                return a_doc;
            }
        }

        /// <summary>
        /// Visits only this layer; the actor receives the call overload that matches the Data
        /// subclass.
        /// </summary>
        internal void Process(IActor actor)
        {
            this.Data.Process(this, actor);
        }

        /// <summary>
        /// Visits this layer and then each nested document down to the approving stage.
        /// </summary>
        internal void ProcessRecur(IActor actor)
        {
            this.Data.ProcessRecur(this, actor);
        }

        /// <summary>
        /// Produces the exact bytes that are signed and verified. The object is serialized without
        /// indentation or XML declaration, as UTF-8 without a byte-order mark, and then passed
        /// through Canonical XML 1.0 without comments. Both sides therefore get identical bytes for
        /// the same field values.
        /// </summary>
        internal static Byte[] MakeCanonical<T>(T document)
        {
            using (MemoryStream mem_stream = new MemoryStream())
            {
                // Serializing the body type T directly makes its XmlRoot (approving, agreed or
                // one-side) the top element of the canonical form.
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add("", EFdu92.RootNamespace);

                XmlWriterSettings writer_settings = new XmlWriterSettings();
                writer_settings.Indent = false;
                writer_settings.OmitXmlDeclaration = true;
                // A byte-order mark would become part of the signed bytes, so it is suppressed.
                writer_settings.Encoding = new UTF8Encoding(false);
                using (XmlWriter writer = XmlWriter.Create(mem_stream, writer_settings))
                {
                    XmlSerializer xml_serializer = new XmlSerializer(typeof(T), EFdu92.RootNamespace);
                    xml_serializer.Serialize(writer, document, ns);
                }

                // The false argument excludes XML comments from the canonical output.
                XmlDsigC14NTransform transform = new XmlDsigC14NTransform(false);
                // The serializer leaves the stream positioned at its end, so it is rewound before
                // the transform reads it.
                mem_stream.Seek(0, SeekOrigin.Begin);
                transform.LoadInput(mem_stream);
                using (MemoryStream output_stream = transform.GetOutput(typeof(MemoryStream)) as MemoryStream)
                {
                    return output_stream.ToArray();
                }
            }
        }

        #region IEFdu92 Members


        /// <summary>
        /// Version 1.0 never supports a payer change; callers must use a newer format type.
        /// </summary>
        public IEFdu92 ChangePayer(PayerInfoBase new_payer)
        {
            throw new Exception("The method does not support for EFDU92 version 1.0.");
         }

        #endregion
    }

    /// <summary>
    /// Base of the three stage bodies. Process visits just the body, and ProcessRecur also walks
    /// into any wrapped document.
    /// </summary>
    public abstract class BaseData
    {
        public abstract Byte[] GetCanonicalData();
        public abstract void Process(EFdu92 document, IActor actor);
        public abstract void ProcessRecur(EFdu92 document, IActor actor);
    }

    /// <summary>
    /// Records only the stage of the layer it is given, which is why Status uses Process rather
    /// than ProcessRecur.
    /// </summary>
    class StatusExtractor : IActor
    {
        public Fdu92Status Result;

        public void Process(EFdu92 document, ApprovingData data)
        {
            this.Result = Fdu92Status.Approving;
        }

        public void Process(EFdu92 document, AgreedData data)
        {
            this.Result = Fdu92Status.Agreed;
        }

        public void Process(EFdu92 document, OneSideAcceptedData data)
        {
            this.Result = Fdu92Status.OneSide;
        }
    }

    /// <summary>
    /// Result keeps the value from the last visited layer; used with Process, that is the outer
    /// layer's wrapped document.
    /// </summary>
    class PrevExtractor : IActor
    {
        public EFdu92 Result;

        public void Process(EFdu92 document, ApprovingData data)
        {
            this.Result = null;
        }

        public void Process(EFdu92 document, AgreedData data)
        {
            this.Result = data.Approving;
        }

        public void Process(EFdu92 document, OneSideAcceptedData data)
        {
            this.Result = data.Approving;
        }
    }

    /// <summary>
    /// Accumulates one SignData per visited layer, in the order ProcessRecur delivers them,
    /// outermost first.
    /// </summary>
    class Collector : IActor
    {
        public List<SignData> Result = new List<SignData>();

        public void Process(EFdu92 document, ApprovingData data)
        {
            // Pairs each layer's stored signature with freshly computed canonical bytes of that
            // layer, so a verifier can check every stage separately.
            this.Result.Add(new SignData(Fdu92Status.Approving, document.Signature, document.GetCanonicalData()));
        }

        public void Process(EFdu92 document, AgreedData data)
        {
            this.Result.Add(new SignData(Fdu92Status.Agreed, document.Signature, document.GetCanonicalData()));
        }

        public void Process(EFdu92 document, OneSideAcceptedData data)
        {
            this.Result.Add(new SignData(Fdu92Status.OneSide, document.Signature, document.GetCanonicalData()));
        }
    }

    /// <summary>
    /// The XmlRoot here matters when the body is serialized on its own by MakeCanonical; inside
    /// EFdu92 the element name comes from the choice on Data.
    /// </summary>
    [XmlRoot("approving", Namespace = "uz:rwc:fdu-92:1.0")]
    public class ApprovingData: BaseData
    {
        [XmlElement(ElementName = "fdu92", IsNullable = false)]
        public Fdu92Base doc;

        public override byte[] GetCanonicalData()
        {
            return EFdu92.MakeCanonical<ApprovingData>(this);
        }

        public override void Process(EFdu92 document, IActor actor)
        {
            actor.Process(document, this);
        }

        /// <summary>
        /// The approving stage is the innermost layer, so recursion stops here.
        /// </summary>
        public override void ProcessRecur(EFdu92 document, IActor actor)
        {
            actor.Process(document, this);
        }
    }

    /// <summary>
    /// Content of the approving document. Amounts, dates and codes are kept as the strings found in
    /// the XML, without parsing or checking.
    /// </summary>
    public class Fdu92Base
    {
        [XmlElement(ElementName = "general")]
        public GeneralInfo General;

        [XmlElement(ElementName = "station")]
        public StationInfo Station;

        [XmlElement(ElementName = "cargo-owner")]
        public CargoOwnerInfo CargoOwner;

        [XmlElement(ElementName = "payer")]
        public PayerInfo Payer;

        /// <summary>
        /// With IsNullable false, a null array is written as no element at all rather than as a nil
        /// element.
        /// </summary>
        [XmlArray(ElementName = "references", IsNullable=false)]
        [XmlArrayItem(ElementName = "reference", IsNullable=false)]
        public Reference[] References;

        [XmlArray(ElementName = "gu57s", IsNullable=false)]
        [XmlArrayItem(ElementName = "gu57", IsNullable = false)]
        public GU57[] GU57s;
    }

    /// <summary>
    /// The num, date and sum attributes are what GetSummaryInfo reports as number, date and
    /// total_sum.
    /// </summary>
    public class GeneralInfo 
    {
        [XmlAttribute(AttributeName = "num")]
        public string Number;

        [XmlAttribute(AttributeName="date")]
        public string Date;

        [XmlAttribute(AttributeName = "payment_kind")]
        public Fdu92PaymentKind PaymentKind;

        [XmlAttribute(AttributeName = "sum")]
        public string Sum;
    }

    public class StationInfo
    {
        [XmlAttribute(AttributeName = "code")]
        public string Code;

        [XmlAttribute(AttributeName = "name")]
        public string Name;

        [XmlAttribute(AttributeName = "road_short_name")]
        public string RoadShortName;
    }

    public class CargoOwnerInfo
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

    public class PayerInfo: PayerInfoBase
    {
    }

    public class Reference
    {
        [XmlAttribute(AttributeName = "num")]
        public string Number;

        [XmlAttribute(AttributeName = "doc_name")]
        public string DocumentName;

        [XmlAttribute(AttributeName = "form_index")]
        public string FormIndex;

        [XmlArray(ElementName = "payments", IsNullable=false)]
        [XmlArrayItem(ElementName = "payment", IsNullable=false)]
        public Payment[] Payments;
    }

    public class Payment 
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

        /// <summary>
        /// Typed view of the xrays attribute; XmlIgnore keeps it from being serialized a second
        /// time.
        /// </summary>
        [XmlIgnore]
        public Boolean XRays
        {
            // Only the exact string "true" reads as true; null, "True" or "1" read as false.
            get { return Xrays == "true"; }
            set { Xrays = value ? "true" : "false"; }
        }

        [XmlAttribute(AttributeName = "expended_hours")]
        public string expended_hours;
    }

    public class GU57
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
        public GU57() { }

        public GU57(string date, string code, string subcode, string name, string sum, string seria, string num)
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
    /// Agreed stage: wraps the earlier document unchanged and adds the client's notes.
    /// </summary>
    [XmlRoot("agreed", Namespace = "uz:rwc:fdu-92:1.0")]
    public class AgreedData: BaseData
    {
        [XmlElement(ElementName = "efdu92", IsNullable = false)]
        public EFdu92 Approving;

        [XmlArray(ElementName="notes", IsNullable=false)]
        [XmlArrayItem(ElementName="note", IsNullable=false)]
        public Note[] Notes;

        /// <summary>
        /// The canonical bytes include the whole wrapped document with its signature, so the agreed
        /// signature also covers the earlier stage.
        /// </summary>
        public override byte[] GetCanonicalData()
        {
            return EFdu92.MakeCanonical<AgreedData>(this);
        }

        public override void Process(EFdu92 document, IActor actor)
        {
            actor.Process(document, this);
        }

        /// <summary>
        /// Visits this layer before recursing, which gives CollectSignData its outer-to-inner
        /// order.
        /// </summary>
        public override void ProcessRecur(EFdu92 document, IActor actor)
        {
            actor.Process(document, this);
            this.Approving.ProcessRecur(actor);
        }
    }

    /// <summary>
    /// Target and Text are free strings; nothing here checks what a target refers to.
    /// </summary>
    public class Note
    {
        public Note() { }

        public Note(string target, string text)
        {
            this.Target = target;
            this.Text = text;
        }

        [XmlAttribute(AttributeName = "target")]
        public string Target;

        [XmlAttribute(AttributeName = "text")]
        public string Text;
    }

    /// <summary>
    /// One-side stage: wraps an approving document and records a GU-23 act number and date.
    /// </summary>
    [XmlRoot("one-side", Namespace = "uz:rwc:fdu-92:1.0")]
    public class OneSideAcceptedData: BaseData
    {
        [XmlElement(ElementName = "efdu92", IsNullable = false)]
        public EFdu92 Approving;

        /// <summary>
        /// Left out of the XML while null; AddActGu23 always fills it.
        /// </summary>
        [XmlElement(ElementName = "act_gu23", IsNullable = false)]
        public ActGU23 ActGU23;

        public override byte[] GetCanonicalData()
        {
            return EFdu92.MakeCanonical<OneSideAcceptedData>(this);
        }

        public override void Process(EFdu92 document, IActor actor)
        {
            actor.Process(document, this);
        }

        /// <summary>
        /// Same order as the agreed stage: this layer first, then the wrapped one.
        /// </summary>
        public override void ProcessRecur(EFdu92 document, IActor actor)
        {
            actor.Process(document, this);
            this.Approving.ProcessRecur(actor);
        }
    }

    public class ActGU23
    {
        [XmlAttribute("num")]
        public string Num;

        [XmlAttribute("date")]
        public string Date;
    }

    /// <summary>
    /// Raised for invalid stage transitions, such as adding notes twice or adding an act to an
    /// agreed document.
    /// </summary>
    public class EFdu92Exception : Exception
    {
        public EFdu92Exception() : base() { }
        public EFdu92Exception(string error_text) : base(error_text) { }
    }
    #endregion

    /// <summary>
    /// One stage's signature (Sign) with the canonical bytes it should verify against (Data),
    /// tagged with that stage's status.
    /// </summary>
    public class SignData
    {
        public SignData() { }

        public SignData(Fdu92Status status, byte[] sign, byte[] data)
        {
            this.Status = status;
            this.Data = data;
            this.Sign = sign;
        }

        public Fdu92Status Status;
        public byte[] Sign;
        public byte[] Data;
    }

    /// <summary>
    /// Format-independent entry points. Each method tries the concrete v1_2, v1_1 and v1.0 types in
    /// that order, and the first type that matches handles the call.
    /// </summary>
    public class EFdu92Manager
    {
        #region Eng methods
        /// <summary>
        /// Tries each format version in turn and returns the first that parses. If all three fail,
        /// it throws the error judged to come from the format closest to the input.
        /// </summary>
        public static IEFdu92 Load(byte[] efdu92_bytes)
        {
            // Holds the candidate error to throw. After the first attempt it always holds the v1_2
            // error, so the v1_1 error is kept only when err is still null.
            Exception err = null;
            try
            {
                return EFdu92_v1_2.Load(efdu92_bytes);
            }
            catch (Exception e1)
            { err = e1; }

            try
            {
                return EFdu92_v1_1.Load(efdu92_bytes);
            }
            catch (Exception e2)
            {
                if (err == null)
                {
                    err = e2;
                }
            }

            // The v1.0 reader is tried last; its failure is compared against the stored error
            // below.
            try
            {
                return EFdu92.Load(efdu92_bytes);
            }
            catch (Exception e3)
            {
                if (err == null)
                {
                    err = e3;
                }
                else
                {
                    // XmlSerializer messages report the failing position as (line, column). The
                    // error reported further down the input is preferred, because that parser got
                    // further. Example: stored error at (1, 2) and v1.0 error at (14, 5) makes the
                    // v1.0 error the one thrown.
                    try
                    {
                        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"There is an error in XML document \((\d+), (\d+)\)");
                        System.Text.RegularExpressions.Match match = regex.Match(err.Message);
                        // When a message lacks the position text, the group is empty and
                        // Convert.ToInt32 throws, which moves control to the fallback below.
                        int prev_line = Convert.ToInt32(match.Groups[1].Value);
                        match = regex.Match(e3.Message);
                        int line = Convert.ToInt32(match.Groups[1].Value);
                        if (prev_line < line)
                        {
                            err = e3;
                        }
                    }
                    catch (Exception)
                    {
                        // Fallback when positions cannot be compared: the v1.0 error replaces the
                        // stored one only if it has an inner exception whose message differs from
                        // the given literal.
                        if (e3.InnerException != null && e3.InnerException.Message != "{\"<efdu92 xmlns='uz:rwc:fdu-92:1.0'> was not expected.\"}" )
                        {
                            err = e3;
                        }
                    }
                }
            }

            // Reached only when all three readers failed; exactly one of their exceptions is
            // rethrown.
            throw err;
        }

        /// <summary>
        /// Same search as the one-argument Load, with schema validation applied in each attempt.
        /// </summary>
        public static IEFdu92 Load(byte[] efdu92_bytes, System.Xml.Schema.XmlSchemaSet schema_set)
        {
            Exception err = null;

            try
            {
                return EFdu92_v1_2.Load(efdu92_bytes, schema_set);
            }
            catch (Exception e1)
            {
                err = e1;
            }

            try
            {
                return EFdu92_v1_1.Load(efdu92_bytes, schema_set);
            }
            catch (Exception e2)
            {
                // Here the v1_1 error always replaces the v1_2 error, so the comparison below is
                // between v1_1 and v1.0.
                err = e2;
            }

            try
            {
                return EFdu92.Load(efdu92_bytes, schema_set);
            }
            catch (Exception e3)
            {
                if (err == null)
                {
                    err = e3;
                }
                else
                {
                    try
                    {
                        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"There is an error in XML document \((\d+), (\d+)\)");
                        System.Text.RegularExpressions.Match match = regex.Match(err.Message);
                        int prev_line = Convert.ToInt32(match.Groups[1].Value);
                        match = regex.Match(e3.Message);
                        int line = Convert.ToInt32(match.Groups[1].Value);
                        if (prev_line < line)
                        {
                            err = e3;
                        }
                    }
                    catch (Exception)
                    {
                        if (e3.InnerException != null && e3.InnerException.Message != "{\"<efdu92 xmlns='uz:rwc:fdu-92:1.0'> was not expected.\"}")
                        {
                            err = e3;
                        }
                    }
                }
            }

            throw err;
        }

        /// <summary>
        /// Tries the same three versions but swallows every error and returns null when none
        /// parses. The handler may receive validation events from more than one attempt.
        /// </summary>
        public static IEFdu92 Load(byte[] efdu92_bytes, System.Xml.Schema.XmlSchemaSet schema_set, System.Xml.Schema.ValidationEventHandler handler)
        {
            try
            {
                return EFdu92_v1_2.Load(efdu92_bytes, schema_set, handler);
            }
            catch { }
            try
            {
                return EFdu92_v1_1.Load(efdu92_bytes, schema_set, handler);
            }
            catch { }
            try
            {
                return EFdu92.Load(efdu92_bytes, schema_set, handler);
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Returns the wrapped earlier stage of the same format version, or null for an approving
        /// document or an unrecognized implementation.
        /// </summary>
        public static IEFdu92 GetPrevDoc(IEFdu92 efdu92)
        {
            EFdu92_v1_2 doc_2 = efdu92 as EFdu92_v1_2;
            if (doc_2 != null)
            {
                return doc_2.GetPrevDoc();
            }
            EFdu92_v1_1 doc_1 = efdu92 as EFdu92_v1_1;
            if (doc_1 != null)
            {
                return doc_1.GetPrevDoc();
            }
            EFdu92 doc_0 = efdu92 as EFdu92;
            if (doc_0 != null)
            {
                return doc_0.GetPrevDoc();
            }
            return null;
        }

        /// <summary>
        /// True only for an agreed layer at the top whose notes array has at least one entry.
        /// One-side documents and empty arrays give false.
        /// </summary>
        public static Boolean HasNotes(IEFdu92 fdu92)
        {
            // An approving document carries no notes, so type checks are skipped for it.
            if (fdu92.GetStatus() == Fdu92Status.Approving)
                return false;
            EFdu92_v1_2 doc_2 = fdu92 as EFdu92_v1_2;
            if (doc_2 != null)
            {
                AgreedData_v1_2 data = doc_2.Data as AgreedData_v1_2;
                if (data != null)
                {
                    return data.Notes != null && data.Notes.Length > 0;
                }
            }
            EFdu92_v1_1 doc_1 = fdu92 as EFdu92_v1_1;
            if (doc_1 != null)
            {
                AgreedData_v1_1 data = doc_1.Data as AgreedData_v1_1;
                if (data != null)
                {
                    return data.Notes != null && data.Notes.Length > 0;
                }
            }
            EFdu92 doc_0 = fdu92 as EFdu92;
            if (doc_0 != null)
            {
                AgreedData data = doc_0.Data as AgreedData;
                if (data != null)
                {
                    return data.Notes != null && data.Notes.Length > 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Delegates to the version-specific AddNotes, so the result follows its in-place-or-wrap
        /// rule. Returns null for an unrecognized implementation.
        /// </summary>
        public static IEFdu92 AddNotes(IEFdu92 source, Note[] notes)
        {
            EFdu92_v1_2 doc_2 = source as EFdu92_v1_2;
            if (doc_2 != null)
            {
                return EFdu92_v1_2.AddNotes(doc_2, notes);
            }
            EFdu92_v1_1 doc_1 = source as EFdu92_v1_1;
            if (doc_1 != null)
            {
                return EFdu92_v1_1.AddNotes(doc_1, notes);
            }
            EFdu92 doc_0 = source as EFdu92;
            if (doc_0 != null)
            {
                return EFdu92.AddNotes(doc_0, notes);
            }
            return null;
        }

        /// <summary>
        /// Returns a copy of the notes of a top-level agreed layer, so changing the result leaves
        /// the document unchanged. Returns null for other stages or types.
        /// </summary>
        public static Note[] GetNotes(IEFdu92 fdu92)
        {
            if (fdu92.GetStatus() == Fdu92Status.Approving)
                return null;
            EFdu92_v1_2 doc_2 = fdu92 as EFdu92_v1_2;
            if (doc_2 != null)
            {
                if (doc_2.Data is AgreedData_v1_2)
                {
                    return CloneNotes((doc_2.Data as AgreedData_v1_2).Notes);
                }
                return null;
            }
            EFdu92_v1_1 doc_1 = fdu92 as EFdu92_v1_1;
            if (doc_1 != null)
            {
                if (doc_1.Data is AgreedData_v1_1)
                {
                    return CloneNotes((doc_1.Data as AgreedData_v1_1).Notes);
                }
                return null;
            }
            EFdu92 doc_0 = fdu92 as EFdu92;
            if (doc_0 != null)
            {
                if (doc_0.Data is AgreedData)
                {
                    return CloneNotes((doc_0.Data as AgreedData).Notes);
                }
                return null;
            }

            return null;
        }

        /// <summary>
        /// Deep copies the notes by serializing them to XML in memory and reading them back into
        /// new objects.
        /// </summary>
        private static Note[] CloneNotes(Note[] notes)
        {
            using (MemoryStream mem_stream = new MemoryStream())
            {
                using (XmlWriter xml_writer = XmlWriter.Create(mem_stream))
                {
                    XmlSerializer xml_serializer = new XmlSerializer(typeof(Note[]));
                    xml_serializer.Serialize(xml_writer, notes);
                    // The same stream is rewound and read back, so no second buffer is needed.
                    mem_stream.Seek(0, SeekOrigin.Begin);
                    using (XmlReader xml_reader = XmlReader.Create(mem_stream))
                    {
                        Note[] clone = (Note[])xml_serializer.Deserialize(xml_reader);
                        return clone;
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to the version-specific AddActGu23, which may update source in place or return
        /// a new one-side envelope. Returns null for an unrecognized implementation.
        /// </summary>
        public static IEFdu92 AddActGu23(IEFdu92 source, string act_num, string act_date)
        {
            EFdu92_v1_2 doc_2 = source as EFdu92_v1_2;
            if (doc_2 != null)
            {
                return EFdu92_v1_2.AddActGu23(doc_2, act_num, act_date);
            }
            EFdu92_v1_1 doc_1 = source as EFdu92_v1_1;
            if (doc_1 != null)
            {
                return EFdu92_v1_1.AddActGu23(doc_1, act_num, act_date);
            }
            EFdu92 doc_0 = source as EFdu92;
            if (doc_0 != null)
            {
                return EFdu92.AddActGu23(doc_0, act_num, act_date);
            }
            return null;
        }
        #endregion
    }
}
