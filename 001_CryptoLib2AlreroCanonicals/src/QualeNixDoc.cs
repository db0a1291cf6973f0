/*
 * Defines the version-independent side of a signed document chain. Each subclass supplies its
 * data, previous link, changes, state and signature through protected abstract getters, and the
 * public properties forward to them. SignedData walks from this document back through PrevDoc and
 * collects a SignBlock of canonical bytes, signature and state for every signed link.
 * UniversalDeserialize parses raw XML, wraps its root in an element named after Canonical_EPD, and
 * lets that type's serializer pick the concrete document class.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using LordaLia.CryptoLib2.Alrero.Canonicals.Net;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// Документ УЗ-РЖД (qualenix-doc) любой версии: данные, предыдущий документ цепочки и подпись
    /// </summary>
    public abstract class QualeNixDoc
    {
        /// <summary>
        /// Implementations start a new chain link from a complete OTPR object rather than from a
        /// set of changes.
        /// </summary>
        public abstract void CreateNewData(IOTPR otpr);

        public abstract IOTPR ToOTPR();

        public abstract List<IOTPR> ToAllStatesOTPR();

        public abstract QualeNixDoc AddChange(QualeNixDocChanges changes, byte[] signature);

        /// <summary>
        /// Subclasses return the exact bytes that this link's Signature is meant to cover;
        /// SignedData pairs the two.
        /// </summary>
        protected abstract byte[] GetCanonicalData();

        protected abstract QualeNixDocChanges GetChanges();

        protected abstract QualeNixDoc GetPrevDoc();

        protected abstract byte[] GetSignature();

        protected abstract QualeNixDocChangeKind GetState();

        protected abstract void SetSignature(byte[] signature);

        /// <summary>
        /// XmlIgnore keeps these computed views out of XmlSerializer output, so only a subclass's
        /// own fields are written.
        /// </summary>
        [XmlIgnore]
        public QualeNixDocChangeKind State
        {
            get
            {
                return GetState();
            }
        }

        [XmlIgnore]
        public QualeNixDocChanges Changes
        {
            get
            {
                return GetChanges();
            }
        }

        [XmlIgnore]
        public QualeNixDoc PrevDoc
        {
            get
            {
                return GetPrevDoc();
            }
        }

        [XmlIgnore]
        public byte[] Signature
        {
            get
            {
                return GetSignature();
            }
            set
            {
                SetSignature(value);
            }
        }

        /// <summary>
        /// Данные, которые подписываются
        /// </summary>
        [XmlIgnore]
        public byte[] CanonicalData
        {
            get
            {
                return GetCanonicalData();
            }
        }

        /// <summary>
        /// Подписанные данные всей цепочки документов, от первого документа к последнему
        /// </summary>
        [XmlIgnore]
        public List<SignBlock> SignedData
        {
            get
            {
                var result = new List<SignBlock>();
                // Each step reads PrevDoc, which calls GetPrevDoc again; the loop ends at the
                // first link whose previous document is null.
                for (QualeNixDoc doc = this; doc != null; doc = doc.PrevDoc)
                {
                    if (doc.Signature != null)
                    {
                        // Links without a signature are skipped. Inserting at index 0 reverses the
                        // walk order: for a chain A <- B <- C read from C, the visits are C, B, A
                        // and the result is A, B, C.
                        result.Insert(0, new SignBlock(doc.CanonicalData, doc.Signature, doc.State));
                    }
                }
                return result;
            }
        }

        public byte[] Serialize(Encoding encoding)
        {
            return XmlParser.Serialize(this, encoding);
        }

        /// <summary>
        /// Документ той версии, которой отвечает пространство имен корневого элемента (см. Canonical_EPD)
        /// </summary>
        /// <param name="bytes">документ</param>
        /// <returns>документ или null, если версия не поддерживается</returns>
        public static QualeNixDoc UniversalDeserialize(byte[] bytes)
        {
            var doc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities. Malformed bytes
            // make Load throw an XmlException.
            doc.XmlResolver = null;
            using (var ms = new MemoryStream(bytes))
            {
                doc.Load(ms);
            }
            var wrapper = new XmlDocument();
            // The wrapper root carries the Canonical_EPD class name and no namespace. The parsed
            // root becomes its only child and keeps its own namespace, so Canonical_EPD's member
            // mapping can choose a document class.
            wrapper.AppendChild(wrapper.CreateElement(typeof(Canonical_EPD).Name));
            wrapper.DocumentElement.AppendChild(wrapper.ImportNode(doc.DocumentElement, true));
            using (var reader = new XmlNodeReader(wrapper))
            {
                // Reading through an XmlNodeReader deserializes the in-memory wrapper directly,
                // without writing it back to bytes.
                var epd = (Canonical_EPD)XmlParser.GetXmlSerializer(typeof(Canonical_EPD), null).Deserialize(reader);
                return epd.qualeNixDoc;
            }
        }
    }
}
