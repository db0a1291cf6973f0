/*
 * Turns eGU-46 documents in two schema variants, EGu46 and EGu46_1_1, into byte forms that can be
 * signed and moves them through a chain of states. Each document holds one of three data kinds
 * (approving, agreed, one-side), and each document type's Process method passes a small actor
 * class the concrete data, which the actor records in its public Result field. An agreed or
 * one-side document wraps the previous document, so a chain runs from the newest wrapper back to
 * an approving document whose previous document is null. Callers build a new wrapper (AddNotes,
 * ChangePayer, AddAct), canonicalize it with GetCanonicalData, sign those bytes and store the
 * signature with AddSignature. Serialization helpers pick the concrete type from the object's
 * runtime type or from the root element's namespace.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Security.Cryptography.Xml;

namespace LordaLia.CryptoDoc.Gu46
{
    /// <summary>
    /// ласс с набором методов дл€ работы с форматом еГУ-46
    /// </summary>
    /// <remarks>
    /// ¬ рамках данного класса предусмотрены следующие функции:
    /// - создание канонического вида данных документов еГУ-46 различных типов (извещений и подтверждений);
    /// - сериализаци€ и десериаизаци€ (?) документов;
    /// - добавление ѕЁѕ (Ёлектронной —ервисной ѕодписи) к тому или иному    документу;
    /// </remarks>
    public static class EGu46Helper {
        #region auxiliary data types

        /// <summary>
        /// Pairs one document's state, its signature bytes and its canonical bytes; Collector
        /// creates these for CollectSignData.
        /// </summary>
        public class SignBlock {
            public SignBlock() { }
            public SignBlock(State status, byte[] sign, byte[] data) {
                this.Status = status;
                this.Sign = sign;
                this.Data = data;
            }
            public State Status;
            public byte[] Sign, Data;
        }
        /// <summary>
        /// Approving is an unwrapped document; Agreed wraps a previous document and adds notes or a
        /// payer; OneSide wraps a previous document and adds an act. StateExtractor maps each data
        /// kind to one of these values.
        /// </summary>
        public enum State { Approving, Agreed, OneSide }
        /// <summary>
        /// One step of a document chain as returned by GetDocDataChain: its state, its signature
        /// and its canonical bytes.
        /// </summary>
        public class DocData {
            public byte[] Data, Sign;
            public State State;
        }
        #endregion //auxiliary data types

        #region get canonical data
        /// <summary>
        /// ѕолучителект (выдает) (–“–) каноническое (внутреннее, уникальное) представление  документа в массиве (потоке) байт
        /// </summary>
        /// <remarks>
        /// Ёто массив байт, на котором формируетс€ Ё÷ѕ, и который можно передать
        /// биллинговой системе вместо какого либо документа с соответствующей Ё÷ѕ.
        /// </remarks>
        public static byte[] GetCanonicalData(EGu46 data) {
            // The document picks the Process overload that matches its data kind, so the canonical
            // bytes come from the data part alone and the document's own signature is left out of
            // them.
            Canonicalizer canonicalizer = new Canonicalizer();
            data.Process(canonicalizer);

            return canonicalizer.Result;
        }

        public static byte[] GetCanonicalData(EGu46_1_1 data) {
            Canonicalizer canonicalizer = new Canonicalizer();
            data.Process(canonicalizer);

            return canonicalizer.Result;
        }

        public static byte[] GetCanonicalData(EGu46Base data) {
            // Dispatches on the runtime type so that callers holding the base type reach the
            // matching overload; any other subclass throws NotSupportedGu46Exception.
            if(data is EGu46)
                return GetCanonicalData(data as EGu46);
            
            if(data is EGu46_1_1)
                return GetCanonicalData(data as EGu46_1_1);

            throw new NotSupportedGu46Exception("Format of EGu46 not supported");
        }

        /// <summary>
        /// ѕреобразует документ как он есть в старый канонический вид, что позвол€ет
        /// примен€ть его к старым документам еГУ-46
        /// </summary>
        public static byte[] EmulateOldCanonicalData(EGu46 data)
        {
            // The document goes through plain XML text so that the edrpou and branch_office
            // attributes can be cut out as text before it is read back and canonicalized.
            byte[] bytes = Serialize(data);
            string xm = Encoding.UTF8.GetString(bytes);

            //убираем из документа атрибуты edrpou и branch_office, т.к. в старых документах их не было
            string newXml = AttributRemover(AttributRemover(xm, "edrpou"), "branch_office");

            // Reading the edited XML back builds a fresh object, so the caller's document is left
            // unchanged.
            EGu46 doc = Deserialize(Encoding.UTF8.GetBytes(newXml));
            return GetCanonicalData(doc);
        }

        /// <summary>
        /// Removes the first occurrence of name="value" from the text, or returns the text
        /// unchanged if the name is missing, is found at index 0, or has no closing quote.
        /// </summary>
        private static string AttributRemover(string canonicalXml, string removedAtribut)
        {
            int start = canonicalXml.IndexOf(removedAtribut);
            if (start <= 0)
                return canonicalXml;

            // Searches for the closing quote from just past the name and its =" characters.
            // Example: for edrpou="123" the name is 6 chars long, the search starts at 1 and finds
            // the quote at index 3 of the remainder.
            int valueEnd = canonicalXml.Substring(start + removedAtribut.Length + 2).IndexOf("\"");
            if (valueEnd < 0)
                return canonicalXml;

            // Removes the name, the =" pair, the value and the closing quote: with edrpou="123"
            // that is 6 + 3 + 3 = 12 chars. The space before the attribute stays in the text.
            return canonicalXml.Remove(start, removedAtribut.Length + valueEnd + 3);
        }

        private static byte[] GetCanonicalData<T>(T document)
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // Data types based on AbstractBaseData<EGu46_1_1, IActor_1_1> get the 1_1
                // namespace and all others get the EGu46 one, so the signed bytes carry the
                // namespace of their schema version.
                string rootNamespace = document is AbstractBaseData<EGu46_1_1, IActor_1_1> ? EGu46_1_1.RootNamespace : EGu46.RootNamespace;
                ns.Add(string.Empty, rootNamespace);

                // No indentation, no XML declaration and UTF-8 without a byte order mark keep
                // whitespace and prefix bytes out of the serialized text, so they never reach the
                // signed bytes.
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = false;
                settings.OmitXmlDeclaration = true;
                settings.Encoding = new UTF8Encoding(false);

                using (XmlWriter writer = XmlWriter.Create(buffer, settings))
                {
                    // Serialize the data structure with specified namespace (else root namespace used).
                    XmlSerializer s = new XmlSerializer(typeof(T), rootNamespace);
                    // The writer is disposed when this block closes, which flushes all output to
                    // buffer before the canonicalization step reads it.
                    s.Serialize(writer, document, ns);
                }

                byte[] result;

                // Create C14N transfom class and initialize with received document.
                XmlDsigC14NTransform c14nTransformObj = new XmlDsigC14NTransform(false);

                // The writer left the stream at its end, so it has to be rewound or the transform
                // would read no input.
                buffer.Seek(0, SeekOrigin.Begin);
                c14nTransformObj.LoadInput(buffer);

                // Canonicalize received data. Object GetOutput() return normalized data (in our case return MemoryStream).
                using (MemoryStream outStream = c14nTransformObj.GetOutput(typeof(MemoryStream)) as MemoryStream)
                    result = outStream.ToArray();

                return result;
            }
        }
        #endregion //get canonical data

        #region add signature
        /// <summary>
        /// ƒобавл€ет Ё÷ѕ к документу, возвраща€ и измен€€ переданный документ
        /// </summary>
        public static T AddSignature<T>(T source, byte[] signature) where T : EGu46Base
        {
            // Changes the caller's object in place and returns that same instance; no copy is
            // made.
            source.SetSignature(signature);
            return source;
        }

        public static EGu46 AddSignature(EGu46 source, byte[] signature)
        {
            return AddSignature<EGu46>(source, signature);
        }

        public static EGu46_1_1 AddSignature(EGu46_1_1 source, byte[] signature)
        {
            return AddSignature<EGu46_1_1>(source, signature);
        }
        #endregion // add signature

        #region add notes
        public static Note[] GetNotes(EGu46Base document) {
            // Only agreed documents carry notes; approving and one-side documents give null.
            if(GetState(document) != State.Agreed)
                return null;

            if(document is EGu46)
                return ((document as EGu46).Data as AgreedData).Notes;

            // Any document that is not an EGu46 is treated as EGu46_1_1 here.
            return ((document as EGu46_1_1).Data as AgreedData_1_1).Notes;
        }

        /// <summary>
        /// ”ниверсальна€ функци€ дл€ обоих версий структуры документа
        /// </summary>
        public static EGu46Base AddNotes(EGu46Base source, Note[] notes) {
            // Anything that is not an EGu46 goes to the 1_1 overload.
            if(source is EGu46) {
                return AddNotes(source as EGu46, notes);
            } else {
                return AddNotes(source as EGu46_1_1, notes);
            }
        }

        /// <summary>
        /// «а основании исход€щего документа (source) добавл€ет комментарии и формирует
        /// документ, который можно сериализовать (сделать TO-XML)
        /// </summary>
        /// <remarks>
        /// «а основании, т.е. не измен€€ его.
        /// “ак как это уже форма документа, перед его эл. подписью комментариев.
        /// </remarks>
        public static EGu46 AddNotes(EGu46 source, Note[] notes) {
            // Builds a new agreed wrapper and does not modify source; the state of source decides
            // which document gets wrapped.
            EGu46 _doc = new EGu46();
            AgreedData _agreedData = new AgreedData();
            State _state = GetState(source);

            switch(_state) {
                // ≈сли состо€ние не указано, то “екуший документ пытаетс€ стать подписанной формой
                case State.Approving:
                    _agreedData.ApprovingEGu46 = source;
                    break;

                // ≈сли в исходном документе уже есть примечани€,
                // то берем исходный документ в качестве предыдущего
                case State.Agreed:
                    // An agreed source is not wrapped again: its own previous document is wrapped,
                    // so the new notes replace the old ones rather than stacking a second agreed
                    // level.
                    _agreedData.ApprovingEGu46 = GetPrevDoc(source);
                    break;

                default:
                    // One-side documents cannot take notes, so an act and notes never end up in
                    // the same chain step.
                    throw new System.ArgumentException("Операция добавления комментариев не предусмотрена для данного состояния документа.");
            }
            // Notes are set after the state check, so a rejected state throws before anything is
            // built.
            _agreedData.Notes = notes;
            _doc.Data = _agreedData;

            return _doc;
        }

        /// <summary>
        /// «а основании исход€щего документа (source) добавл€ет комментарии и формирует
        /// документ, который можно сериализовать (сделать TO-XML)
        /// </summary>
        public static EGu46_1_1 AddNotes(EGu46_1_1 source, Note[] notes) {
            // Same rules as the EGu46 overload, built with the 1_1 data type so the result keeps
            // the 1_1 namespace.
            EGu46_1_1 _doc = new EGu46_1_1();
            AgreedData_1_1 _agreedData = new AgreedData_1_1();
            State _state = GetState(source);

            switch(_state) {
                // ≈сли состо€ние не указано, то “екуший документ пытаетс€ стать подписанной формой
                case State.Approving:
                    _agreedData.ApprovingEGu46 = source;
                    break;

                // ≈сли в исходном документе уже есть примечани€,
                // то берем исходный документ в качестве предыдущего
                case State.Agreed:
                    _agreedData.ApprovingEGu46 = GetPrevDoc(source);
                    break;

                default:
                    throw new System.ArgumentException("Операция добавления комментариев не предусмотрена для данного состояния документа.");
            }
            _agreedData.Notes = notes;
            _doc.Data = _agreedData;

            return _doc;
        }
        #endregion add notes

        #region change payer

        public static EGu46Base ChangePayer(EGu46Base source, Payer new_payer) {
            if(source is EGu46_1_1) {
                return ChangePayer(source as EGu46_1_1, new_payer);
            } else {
                // Only the 1_1 data type has a payer, so every other document type is rejected
                // here.
                throw new System.ArgumentException("Зміна платника не дозволяється для данної версії документа еГУ-46.");
            }
        }

        private static EGu46Base ChangePayer(EGu46_1_1 source, Payer new_payer) {
            // Builds a new agreed wrapper with the new payer. Notes from an agreed source are not
            // copied, because for that case the wrapper is built around the source's previous
            // document.
            EGu46_1_1 _doc = new EGu46_1_1();
            AgreedData_1_1 _agreedData = new AgreedData_1_1();
            State _state = GetState(source);

            switch(_state) {
                // ≈сли состо€ние не указано, то “екуший документ пытаетс€ стать подписанной формой
                case State.Approving:
                    _agreedData.ApprovingEGu46 = source;
                    break;

                // ≈сли в исходном документе уже есть примечани€,
                // то берем исходный документ в качестве предыдущего
                case State.Agreed:
                    _agreedData.ApprovingEGu46 = GetPrevDoc(source);
                    break;

                default:
                    throw new System.ArgumentException("Операция добавления комментариев не предусмотрена для данного состояния документа.");
            }
            _doc.Data = _agreedData;
            // The payer is set on the same data object that was already attached to _doc, so the
            // order of these two lines does not matter.
            _agreedData.Payer = new_payer;

            return _doc;
        }

        #endregion //change payer

        #region Add Act
        /// <summary>
        /// ƒобавл€ет к документу информацию об акте, возвраща€ новый документ
        /// </summary>
        public static EGu46 AddAct(EGu46 source, Act act) {
            // Builds a new one-side wrapper that holds the act; agreed sources are rejected, so
            // notes and an act are never combined.
            EGu46 _doc = new EGu46();
            OneSideData _oneSideData = new OneSideData();
            State _state = GetState(source);

            switch(_state) {
                // ≈сли состо€ние не указано, то “екуший документ пытаетс€ стать подписанной формой
                case State.Approving:
                    _oneSideData.ApprovingEGu46 = source;
                    break;

                // ≈сли в исходном документе уже есть примечани€,
                // то берем исходный документ в качестве предыдущего
                case State.OneSide:
                    // A one-side source is replaced rather than wrapped: its previous document is
                    // wrapped, so the new act takes the place of the old one.
                    _oneSideData.ApprovingEGu46 = GetPrevDoc(source);
                    break;

                default:
                    throw new System.ArgumentException("Операция добавления информации об акте не предусмотрена для данного состояния документа.");
            }
            _oneSideData.Act = act;
            _doc.Data = _oneSideData;

            return _doc;
        }

        /// <summary>
        /// ƒобавл€ет к документу информацию об акте, возвраща€ новый документ
        /// </summary>
        public static EGu46_1_1 AddAct(EGu46_1_1 source, Act act) {
            // Same rules as the EGu46 overload, built with the 1_1 one-side data type.
            EGu46_1_1 _doc = new EGu46_1_1();
            OneSideData_1_1 _oneSideData = new OneSideData_1_1();
            State _state = GetState(source);

            switch(_state) {
                // ≈сли состо€ние не указано, то “екуший документ пытаетс€ стать подписанной формой
                case State.Approving:
                    _oneSideData.ApprovingEGu46 = source;
                    break;

                // ≈сли в исходном документе уже есть примечани€,
                // то берем исходный документ в качестве предыдущего
                case State.OneSide:
                    _oneSideData.ApprovingEGu46 = GetPrevDoc(source);
                    break;

                default:
                    throw new System.ArgumentException("Операция добавления информации об акте не предусмотрена для данного состояния документа.");
            }
            _oneSideData.Act = act;
            _doc.Data = _oneSideData;

            return _doc;
        }
        #endregion //Add Act

        #region Get Prev Doc
        public static EGu46Base GetPrevDoc(EGu46Base document) {
            PrevExtractor extractor = new PrevExtractor();
            // Anything that is not an EGu46 is cast to EGu46_1_1 before Process is called.
            if(document is EGu46)
                (document as EGu46).Process(extractor);
            else
                (document as EGu46_1_1).Process(extractor);

            // Null when the document is an approving document, which ends a chain.
            return extractor.Result;
        }

        public static EGu46 GetPrevDoc(EGu46 document) {
            PrevExtractor extractor = new PrevExtractor();
            document.Process(extractor);

            // The previous document is read back as EGu46; if the wrapped document has another
            // type, the `as` cast gives null.
            return extractor.Result as EGu46;
        }

        public static EGu46_1_1 GetPrevDoc(EGu46_1_1 document) {
            PrevExtractor extractor = new PrevExtractor();
            document.Process(extractor);

            return extractor.Result as EGu46_1_1;
        }
        #endregion

        #region Get State
        public static State GetState(EGu46Base document) {
            StateExtractor extractor = new StateExtractor();
            // Same dispatch as GetPrevDoc: any document that is not an EGu46 is processed as
            // EGu46_1_1.
            if(document is EGu46)
                (document as EGu46).Process(extractor);
            else
                (document as EGu46_1_1).Process(extractor);

            return extractor.Result;
        }

        public static State GetState(EGu46 document) {
            StateExtractor extractor = new StateExtractor();
            document.Process(extractor);

            return extractor.Result;
        }

        public static State GetState(EGu46_1_1 document) {
            StateExtractor extractor = new StateExtractor();
            document.Process(extractor);

            return extractor.Result;
        }
        #endregion //Get State

        #region get list documents
        public static IEnumerable<EGu46Base> GetDocChain(EGu46Base document) {
            // Lazy iterator: it yields the given document first, then each previous document, and
            // stops after the approving document, whose previous document is null. A null start
            // yields nothing.
            for(;document != null;document = GetPrevDoc(document))
                yield return document;
        }

        public static IEnumerable<DocData> GetDocDataChain(EGu46Base gu46) {
            foreach(EGu46Base doc in GetDocChain(gu46)) {
                DocData dd = new DocData();
                dd.State = GetState(doc);
                // The base type is read through GetSignature, while the typed overloads below read
                // the Signature field directly.
                dd.Sign = doc.GetSignature();
                // Each step is canonicalized separately, so a wrapper's bytes include the previous
                // document as nested data but not the wrapper's own signature.
                dd.Data = GetCanonicalData(doc);
                yield return dd;
            }
        }

        public static IEnumerable<EGu46> GetDocChain(EGu46 document) {
            for(;document != null; document = GetPrevDoc(document))
                yield return document;
        }

        public static IEnumerable<DocData> GetDocDataChain(EGu46 gu46)
        {
            foreach (EGu46 doc in GetDocChain(gu46))
            {
                DocData dd = new DocData();
                dd.State = GetState(doc);
                // Enumeration is lazy, so state, signature and canonical bytes are read only as
                // the caller iterates.
                dd.Sign  = doc.Signature;
                dd.Data  = GetCanonicalData(doc);
                yield return dd;
            }
        }

        public static IEnumerable<EGu46_1_1> GetDocChain(EGu46_1_1 document) {
            for(;document != null; document = GetPrevDoc(document))
                yield return document;
        }

        public static IEnumerable<DocData> GetDocDataChain(EGu46_1_1 gu46) {
            foreach(EGu46_1_1 doc in GetDocChain(gu46)) {
                DocData dd = new DocData();
                dd.State = GetState(doc);
                dd.Sign = doc.Signature;
                dd.Data = GetCanonicalData(doc);
                yield return dd;
            }
        }
        #endregion //get list documents

        #region collect signs and data
        /// <summary>
        /// ProcessRecur fills the collector with one SignBlock per document it visits.
        /// </summary>
        public static List<SignBlock> CollectSignData(EGu46 document)
        {
            Collector collector = new Collector();
            document.ProcessRecur(collector);

            List<SignBlock> result = collector.Result;
            // Reversing gives the opposite of the order in which ProcessRecur visited the
            // documents.
            result.Reverse();
            return result;
        }

        public static List<SignBlock> CollectSignData(EGu46_1_1 document)
        {
            Collector collector = new Collector();
            document.ProcessRecur(collector);

            List<SignBlock> result = collector.Result;
            result.Reverse();
            return result;
        }
        #endregion //collect signs and data

        /// <summary>
        /// Plain XmlSerializer output for the declared type T, with the serializer's default
        /// namespaces and settings, unlike the canonical form.
        /// </summary>
        public static byte[] Serialize<T>(T document) where T : EGu46Base
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                XmlSerializer s = new XmlSerializer(typeof(T));

                s.Serialize(buffer, document);

                return buffer.ToArray();
            }
        }

        public static byte[] Serialize<T>(T document, Encoding encoding, bool indent, bool omit_xml_delcaration) where T : EGu46Base
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // Maps the default prefix to the schema namespace so that elements are written
                // without a prefix; a document of an unknown type gets an empty namespace.
                ns.Add("", GetRootNamespace(document));

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = indent;
                settings.OmitXmlDeclaration = omit_xml_delcaration;
                settings.Encoding = encoding;

                // Encoding, indentation and the XML declaration come from the caller, so this
                // output is for transport or display and is not the form that gets signed.
                using (XmlWriter writer = XmlWriter.Create(buffer, settings))
                {
                    // Serialize the data structure with specified namespace (else root namespace used).
                    XmlSerializer s = new XmlSerializer(typeof(T), GetRootNamespace(document));
                    s.Serialize(writer, document, ns);
                }

                return buffer.ToArray();
            }
        }

        public static byte[] Serialize(EGu46Base document)
        {
            if (document is EGu46)
                return Serialize<EGu46>(document as EGu46);

            if (document is EGu46_1_1)
                return Serialize<EGu46_1_1>(document as EGu46_1_1);

            throw new NotSupportedGu46Exception("Format of EGu46 not supported");
        }

        public static byte[] Serialize(EGu46Base document, Encoding encoding, bool indent, bool omit_xml_delcaration)
        {
            if (document is EGu46)
                return Serialize<EGu46>(document as EGu46, encoding, indent, omit_xml_delcaration);

            if (document is EGu46_1_1)
                return Serialize<EGu46_1_1>(document as EGu46_1_1, encoding, indent, omit_xml_delcaration);

            throw new NotSupportedGu46Exception("Format of EGu46 not supported");
        }

        public static T Deserialize<T>(byte[] bytes) where T : EGu46Base
        {
            using (MemoryStream buffer = new MemoryStream(bytes))
            {
                XmlSerializer s = new XmlSerializer(typeof(T));
                // The cast fails if the root element describes a type other than T; XmlSerializer
                // reports a mismatched root element as an exception.
                return (T)s.Deserialize(buffer);
            }
        }

        public static T Deserialize<T>(byte[] bytes, XmlSchemaSet schema_set) where T : EGu46Base
        {
            return Deserialize<T>(bytes, schema_set, null);
        }

        public static T Deserialize<T>(byte[] bytes, XmlSchemaSet schema_set, ValidationEventHandler handler) where T : EGu46Base
        {
            //  онфигурирование устройства обработки XML документаю.
            XmlReaderSettings settings = null;

            // With no schema set, settings stays null and XmlReader.Create uses its defaults, so
            // no validation takes place.
            if (schema_set != null)
            {
                settings = new XmlReaderSettings();
                settings.Schemas = schema_set;
                settings.ValidationType = ValidationType.Schema;
                // If handler is null, a validation error is thrown as an exception instead of
                // being reported to a callback.
                settings.ValidationEventHandler += handler;
            }

            XmlSerializer s = new XmlSerializer(typeof(T));

            using (MemoryStream buffer = new MemoryStream(bytes))
            using (XmlReader xr = XmlReader.Create(buffer, settings))
            {
                // Validation runs as the serializer reads, so an invalid document fails during
                // this call, or is reported to the handler while reading goes on.
                T v = (T)s.Deserialize(xr);
                return v;
            }
        }

        /// <summary>
        /// ƒесериализует документы еГУ-46 верси 3.5
        /// </summary>
        public static EGu46 Deserialize(byte[] bytes)
        {
            return Deserialize<EGu46>(bytes);
        }

        public static EGu46 Deserialize(byte[] bytes, XmlSchemaSet schema_set)
        {
            return Deserialize<EGu46>(bytes, schema_set);
        }

        public static EGu46 Deserialize(byte[] bytes, XmlSchemaSet schema_set, ValidationEventHandler handler)
        {
            return Deserialize<EGu46>(bytes, schema_set, handler);
        }

        /// <summary>
        /// ƒесериализует документы еГУ-46 верси 4.1
        /// </summary>
        public static EGu46_1_1 Deserialize_1_1(byte[] bytes)
        {
            return Deserialize<EGu46_1_1>(bytes);
        }

        public static EGu46_1_1 Deserialize_1_1(byte[] bytes, XmlSchemaSet schema_set)
        {
            return Deserialize<EGu46_1_1>(bytes, schema_set);
        }

        public static EGu46_1_1 Deserialize_1_1(byte[] bytes, XmlSchemaSet schema_set, ValidationEventHandler handler)
        {
            return Deserialize<EGu46_1_1>(bytes, schema_set, handler);
        }

        public static EGu46Base GeneralDeserialize(byte[] bytes)
        {
            // The root element's namespace picks the concrete type. GetRootNamespace parses the
            // start of the bytes again for each comparison.
            if (GetRootNamespace(bytes) == EGu46.RootNamespace)
            {
                return Deserialize<EGu46>(bytes);
            }

            if (GetRootNamespace(bytes) == EGu46_1_1.RootNamespace)
            {
                return Deserialize<EGu46_1_1>(bytes);
            }

            // A root namespace that matches neither version is rejected before any deserialization
            // starts.
            throw new System.ArgumentException("Current XML-document is not valid EGu46");
        }

        public static EGu46Base GeneralDeserialize(byte[] bytes, XmlSchemaSet schema_set)
        {
            if (GetRootNamespace(bytes) == EGu46.RootNamespace)
            {
                return Deserialize<EGu46>(bytes, schema_set);
            }

            if (GetRootNamespace(bytes) == EGu46_1_1.RootNamespace)
            {
                return Deserialize<EGu46_1_1>(bytes, schema_set);
            }

            throw new System.ArgumentException("Current XML-document is not valid EGu46");
        }

        /// <summary>
        /// ƒесериализует документ, основыва€сь на namespace
        /// </summary>
        public static EGu46Base GeneralDeserialize(byte[] bytes, XmlSchemaSet schema_set, ValidationEventHandler handler)
        {
            if (GetRootNamespace(bytes) == EGu46.RootNamespace)
            {
                return Deserialize<EGu46>(bytes, schema_set, handler);
            }

            if (GetRootNamespace(bytes) == EGu46_1_1.RootNamespace)
            {
                return Deserialize<EGu46_1_1>(bytes, schema_set, handler);
            }

            throw new System.ArgumentException("Current XML-document is not valid EGu46");
        }

        private static string GetRootNamespace(EGu46Base egu46)
        {
            if (egu46 is EGu46)
            {
                return EGu46.RootNamespace;
            }

            if (egu46 is EGu46_1_1)
            {
                return EGu46_1_1.RootNamespace;
            }

            // Unknown subclasses get an empty namespace, which Serialize then uses as the default
            // namespace.
            return string.Empty;
        }

        private static string GetRootNamespace(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            using (XmlTextReader xml_text_reader = new XmlTextReader(ms))
            {
                // With no resolver, external DTDs and entities are not loaded while the root
                // element is found.
                xml_text_reader.XmlResolver = null;
                // Skips the declaration, comments and whitespace and stops at the root element,
                // whose namespace is returned.
                xml_text_reader.MoveToContent();
                return xml_text_reader.NamespaceURI;
            }
        }

        #region auxiliary actors

        /// <summary>
        /// Visitor for GetCanonicalData: each Process overload stores the canonical bytes of the
        /// data part only. Result holds the value from the last call and is null before any call.
        /// </summary>
        private class Canonicalizer : IActor, IActor_1_1
        {
            public byte[] Result;
            public void Process(EGu46 document, ApprovingData data)
            {
                Result = GetCanonicalData(data);
            }

            public void Process(EGu46 document, AgreedData data)
            {
                Result = GetCanonicalData(data);
            }

            public void Process(EGu46 document, OneSideData data)
            {
                Result = GetCanonicalData(data);
            }

            public void Process(EGu46_1_1 document, ApprovingData_1_1 data) {
                Result = GetCanonicalData(data);
            }

            public void Process(EGu46_1_1 document, AgreedData_1_1 data) {
                Result = GetCanonicalData(data);
            }
            
            public void Process(EGu46_1_1 document, OneSideData_1_1 data) {
                Result = GetCanonicalData(data);
            }
        }

        //emulation canonical data of old form recipient 
        private class OldCanonicalDataEmulator : IActor
        {
            /// <summary>
            /// Each Process overload sets Edrpou and BranchOffice to null on the passed objects
            /// themselves, so the caller's document loses those values, and then canonicalizes.
            /// Only the EGu46 type is handled.
            /// </summary>
            public byte[] Result;
            public void Process(EGu46 document, ApprovingData data)
            {
                //удал€ем ненужные ссылки перед каноническим представлением
                data.Gu46.Org.Edrpou = null;
                data.Gu46.Org.BranchOffice = null;
                Result = GetCanonicalData(data);
            }

            public void Process(EGu46 document, AgreedData data)
            {
                //удал€ем ненужные ссылки перед каноническим представлением
                (data.ApprovingEGu46.Data as ApprovingData).Gu46.Org.BranchOffice = null;
                (data.ApprovingEGu46.Data as ApprovingData).Gu46.Org.Edrpou = null;
                Result = GetCanonicalData(data);
            }

            public void Process(EGu46 document, OneSideData data)
            {
                //удал€ем ненужные ссылки перед каноническим представлением
                (data.ApprovingEGu46.Data as ApprovingData).Gu46.Org.BranchOffice = null;
                (data.ApprovingEGu46.Data as ApprovingData).Gu46.Org.Edrpou = null;
                Result = GetCanonicalData(data);
            }
        }

        /// <summary>
        /// Maps the data kind that Process passes in to a State value. Result keeps the enum
        /// default, Approving, if no Process overload is called.
        /// </summary>
        private class StateExtractor : IActor, IActor_1_1 {
            public State Result;

            public void Process(EGu46 document, ApprovingData data) {
                Result = State.Approving;
            }

            public void Process(EGu46 document, AgreedData data) {
                Result = State.Agreed;
            }

            public void Process(EGu46 document, OneSideData data) {
                Result = State.OneSide;
            }

            public void Process(EGu46_1_1 document, ApprovingData_1_1 data) {
                Result = State.Approving;
            }

            public void Process(EGu46_1_1 document, AgreedData_1_1 data) {
                Result = State.Agreed;
            }

            public void Process(EGu46_1_1 document, OneSideData_1_1 data) {
                Result = State.OneSide;
            }
        }

        /// <summary>
        /// Wrappers give their wrapped document and approving data gives null; GetDocChain relies
        /// on that null to end its loop.
        /// </summary>
        private class PrevExtractor : IActor, IActor_1_1 {
            public EGu46Base Result;

            public void Process(EGu46 document, ApprovingData data) {
                Result = null;
            }

            public void Process(EGu46 document, AgreedData data) {
                Result = data.ApprovingEGu46;
            }

            public void Process(EGu46 document, OneSideData data) {
                Result = data.ApprovingEGu46;
            }

            public void Process(EGu46_1_1 document, ApprovingData_1_1 data) {
                Result = null;
            }

            public void Process(EGu46_1_1 document, AgreedData_1_1 data) {
                Result = data.ApprovingEGu46;
            }

            public void Process(EGu46_1_1 document, OneSideData_1_1 data) {
                Result = data.ApprovingEGu46;
            }
        }

        /// <summary>
        /// »звлечение информации дл€ BinaryInfo (на основе канонического вида)
        /// </summary>
        private class Collector : IActor, IActor_1_1
        {
            /// <summary>
            /// One SignBlock is appended for each document that ProcessRecur passes to this
            /// collector; the list is never cleared.
            /// </summary>
            internal List<SignBlock> Result = new List<SignBlock>();

            public void Process(EGu46 document, ApprovingData data)
            {
                // Canonicalizes the whole document through the public overload, which again uses
                // only its data part, and pairs the result with that document's own signature.
                Result.Add(new SignBlock(State.Approving, document.Signature, GetCanonicalData(document)));
            }

            public void Process(EGu46 document, AgreedData data)
            {
                Result.Add(new SignBlock(State.Agreed, document.Signature, GetCanonicalData(document)));
            }

            public void Process(EGu46 document, OneSideData data)
            {
                Result.Add(new SignBlock(State.OneSide, document.Signature, GetCanonicalData(document)));
            }

            public void Process(EGu46_1_1 document, ApprovingData_1_1 data) {
                Result.Add(new SignBlock(State.Approving, document.Signature, GetCanonicalData(document)));
            }

            public void Process(EGu46_1_1 document, AgreedData_1_1 data) {
                Result.Add(new SignBlock(State.Agreed, document.Signature, GetCanonicalData(document)));
            }

            public void Process(EGu46_1_1 document, OneSideData_1_1 data) {
                Result.Add(new SignBlock(State.OneSide, document.Signature, GetCanonicalData(document)));
            }
        }
        #endregion //auxiliary actors
    }
}
