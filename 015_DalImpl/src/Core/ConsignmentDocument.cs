/*
 * Holds one consignment document: its state object, Consignment content, revision, signing and
 * validation data, and the attached XML documents. All three constructors end in Init, which
 * builds the state through StateFactory and puts a new Consignment in place when none is given.
 * The parameterless constructor passes null, which gives a draft document. Custom XML
 * serialization writes State, Revision and the serialized Consignment as child elements. ReadXml
 * accepts those children in any order and skips unknown ones with a trace warning. Subclasses can
 * rename the wrapper tag and add elements through the virtual members.
 */
#region //.NET usings

using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Diagnostics;
using LordaLia.WebOffice.Dom.Core.States;

#endregion

#region LordaLia usings

using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Persistency;

#endregion

namespace LordaLia.WebOffice.Dom.Core
{
    /// <summary>
    ///    Описывает документ накладной
    /// </summary>
    public class ConsignmentDocument : IConsignmentDocument, IVersioned, System.Xml.Serialization.IXmlSerializable
    {
        public string OID { get; set; }
        public string SignMode { get; set; }
        public ValidationResult ValidationResult { get; set; }
        public Treatment? Treatment { get; set; }
        public Consignment Content { get; private set; }

        public XmlDocument Document { get; set; }
        public XmlDocument DocumentEgu27 { get; set; }
        public ConsignmentDocumentStateBase CurrentState { get; set; }

        public string StateName
        {
            // The name is read from the state object rather than stored, so it changes whenever
            // CurrentState is replaced.
            get { return CurrentState.StateName; }
        }
        public string StateDate { get; set; }
        public int Revision { get; set; }

        #region Ctrs
        /// <summary>
        ///    Создает новый экземпляр класса <see cref="ConsignmentDocument" />
        /// </summary>
        public ConsignmentDocument() : this(null)
        {
        }

        /// <summary>
        ///    Создает новый экземпляр класса <see cref="ConsignmentDocument" />
        /// </summary>
        public ConsignmentDocument(ConsignmentDocumentData documentData)
        {
            // A null argument produces a new draft document with an empty Consignment and revision
            // 0.
            ImportData(documentData);
        }

        public ConsignmentDocument(string stateName, Consignment content)
        {
            // A null content is replaced by a new Consignment, and the revision starts at 0.
            Init(stateName, content, 0);
        }

        #endregion //Ctrs

        #region Private API
        private void ImportData(ConsignmentDocumentData documentData)
        {
            if (documentData == null)
            {
                // The other properties keep their default values, so OID, Document and the rest
                // stay null for a new draft.
                Init("DraftStateName", null, 0);
                return;
            }

            // Init runs first so that state, content and revision are set before the remaining
            // fields are copied over.
            Init(documentData.StateName, documentData.Content, documentData.Revision);

            OID = documentData.OID;
            SignMode = documentData.SignMode;
            ValidationResult = documentData.ValidationResult;
            StateDate = documentData.StateDate;
            Treatment = documentData.Treatment;
            Document = documentData.Document;
            DocumentEgu27 = documentData.DocumentEgu27;
        }

        private void Init(string stateName, Consignment content, int revision)
        {
            CurrentState = StateFactory.Create(stateName);
            // Construction never leaves Content null.
            Content = content ?? new Consignment();
            Revision = revision;
        }
        #endregion

        #region XmlSerializable

        XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema()
        {
            return null;
        }

        void System.Xml.Serialization.IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Consumes the wrapper element named by XmlTagName; ReadStartElement throws
            // XmlException if the reader is on a different element.
            reader.ReadStartElement(XmlTagName);

            // Cleared so that input with no Consignment child leaves Content null rather than
            // keeping the instance made by the constructor.
            Content = null;

            // Each handler must move the reader past its element, otherwise this loop would never
            // advance.
            while (reader.NodeType == XmlNodeType.Element)
            {
                bool elementRead = ReadCurrentXmlElement(reader);
                if (!elementRead)
                {
                    Trace.TraceWarning(string.Format("Unknown XML tag \"{0}\".", reader.LocalName));
                    // Skip consumes the whole unknown element, including its children, so the loop
                    // resumes at the next sibling.
                    reader.Skip();
                }
            }

            // Guards against having reached end of input, where there is no closing tag left to
            // read.
            if (reader.NodeType != XmlNodeType.None)
            {
                reader.ReadEndElement();
            }
        }

        void System.Xml.Serialization.IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Writes only the child elements; the caller, such as XmlSerializer, writes the
            // wrapper element around them.
            WriteAllXmlElements(writer);
        }

        protected virtual string XmlTagName
        {
            // Defaults to the runtime type name, so a derived class expects a wrapper element
            // named after itself unless it overrides this.
            get { return (GetType().Name); }
        }

        protected virtual bool ReadCurrentXmlElement(XmlReader reader)
        {
            bool result = true;
            string tagName = reader.LocalName;
            switch (tagName)
            {
                case "State":
                        // The state is rebuilt from its name, the same way Init builds it.
                        string stateName = reader.ReadElementContentAsString();
                        CurrentState = StateFactory.Create(stateName);
                    break;
                case "Consignment":
                    // The serializer reads the whole Consignment element itself and leaves the
                    // reader after it.
                    var serializer = new XmlSerializer(typeof(Consignment));
                    Content = (Consignment)serializer.Deserialize(reader);
                    break;
                case "Revision":
                    Revision = reader.ReadElementContentAsInt();
                    break;
                default:
                    // Returning false makes ReadXml log a warning and skip the element.
                    result = false;
                    break;
            }
            return result;
        }

        protected virtual void WriteAllXmlElements(XmlWriter writer)
        {
            // Written in the order State, Revision, Consignment; the reader does not depend on
            // this order.
            writer.WriteElementString("State", CurrentState.StateName);
            writer.WriteElementString("Revision", Revision.ToString());
            if (Content != null)
            {
                // Uses the runtime type of Content; when Content is null nothing is written, and
                // reading such output gives null Content.
                var serializer = new XmlSerializer(Content.GetType());
                serializer.Serialize(writer, Content);
            }
        }
        #endregion

    }
}
