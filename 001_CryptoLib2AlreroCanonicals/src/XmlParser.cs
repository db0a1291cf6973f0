/*
 * Static helper that reads and writes objects as XML through XmlSerializer. Its static constructor
 * registers the public, concrete types of its own assembly under a key made of the XmlRoot element
 * name and namespace. Every Convert, Parse, Load and Deserialize overload ends in
 * Deserialize(XmlReader), which reads the root element, looks that key up and uses the first
 * registered type assignable to T, so the document picks the concrete subclass. The Save,
 * Serialize, ToString and ToXml overloads end in Serialize(object, XmlWriter), which writes the
 * type's namespace as the default one. Serializers are cached under a lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    #region Helpers

    /// <summary>
    /// A utility class containing various XML-related methods.
    /// </summary>
    public static class XmlParser
    {
        /// <summary>
        /// Key "name@namespace" to the types registered for it in registration order; filled by the
        /// static constructor and by the public Register methods, and not guarded by _syncLock.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, List<Type>> _map;
        /// <summary>
        /// Built serializers keyed by type full name, "|" and the namespace argument, reused for
        /// the life of the process.
        /// </summary>
        private static readonly Dictionary<string, XmlSerializer> _serializerCache = new Dictionary<string, XmlSerializer>();
        private static readonly object _syncLock = new object();

        /// <summary>
        /// Runs before any member is used, so the assembly's types are in _map by the time the
        /// first Deserialize searches it.
        /// </summary>
        static XmlParser()
        {
            _map = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Type>>();
            Register(typeof(LordaLia.CryptoLib2.Alrero.Canonicals2.XmlParser).Assembly);
        }

        public static T Convert<T>(XmlDocument xmlDocument) => Convert<T>(xmlDocument, null);

        public static T Convert<T>(XmlDocument xmlDocument, XmlSchemaSet xmlSchemas) => Convert<T>(xmlDocument, xmlSchemas, null);

        public static T Convert<T>(XmlDocument xmlDocument, XmlSchemaSet xmlSchemas, ValidationEventHandler handler) => Convert<T>(xmlDocument.DocumentElement, xmlSchemas, handler);

        public static T Convert<T>(XmlElement xmlElement) => Convert<T>(xmlElement, null);

        public static T Convert<T>(XmlElement xmlElement, XmlSchemaSet xmlSchemas) => Convert<T>(xmlElement, xmlSchemas, null);

        /// <summary>
        /// The element is turned back into text with OuterXml and parsed again, so the same root
        /// lookup applies as for bytes or files.
        /// </summary>
        public static T Convert<T>(XmlElement xmlElement, XmlSchemaSet xmlSchemas, ValidationEventHandler handler) => Parse<T>(xmlElement.OuterXml, xmlSchemas, handler);

        public static T Deserialize<T>(byte[] bytes) => Deserialize<T>(bytes, null);

        public static T Deserialize<T>(byte[] bytes, XmlSchemaSet xmlSchemas) => Deserialize<T>(bytes, xmlSchemas, null);

        public static T Deserialize<T>(byte[] bytes, XmlSchemaSet xmlSchemas, ValidationEventHandler handler)
        {
            using (var stream = new MemoryStream(bytes))
            {
                return Deserialize<T>(stream, xmlSchemas, handler);
            }
        }

        public static T Deserialize<T>(Stream input) => Deserialize<T>(input, null);

        public static T Deserialize<T>(Stream input, XmlSchemaSet xmlSchemas) => Deserialize<T>(input, xmlSchemas, null);

        /// <summary>
        /// The reader is disposed here; with default reader settings the input stream itself is
        /// left open for the caller to close, as the byte and file overloads do with their using
        /// blocks.
        /// </summary>
        public static T Deserialize<T>(Stream input, XmlSchemaSet xmlSchemas, ValidationEventHandler handler)
        {
            using (var reader = CreateXmlReader(input, xmlSchemas, handler))
            {
                return Deserialize<T>(reader);
            }
        }

        public static T Deserialize<T>(TextReader textReader) => Deserialize<T>(textReader, null);

        public static T Deserialize<T>(TextReader textReader, XmlSchemaSet xmlSchemas) => Deserialize<T>(textReader, xmlSchemas, null);

        public static T Deserialize<T>(TextReader textReader, XmlSchemaSet xmlSchemas, ValidationEventHandler handler)
        {
            using (var reader = CreateXmlReader(textReader, xmlSchemas, handler))
            {
                return Deserialize<T>(reader);
            }
        }

        /// <summary>
        /// IsStartElement skips the declaration, comments and whitespace and stops on the root; if
        /// there is no element to stop on, InvalidOperationException is thrown.
        /// </summary>
        public static T Deserialize<T>(XmlReader xmlReader)
        {
            ////Parse xml root element
            if (xmlReader.IsStartElement())
            {
                // When the reader exposes schema information but the root has no declaration in
                // the schema set, the document is rejected before any type lookup.
                if (xmlReader.SchemaInfo != null && xmlReader.SchemaInfo.SchemaElement == null)
                {
                    throw new InvalidDataException(string.Format("Unexpected root element: name='{0}' namespace='{1}'", xmlReader.LocalName, xmlReader.NamespaceURI));
                }

                // For a root OTPR in namespace uz:rwc:document:accepted:1.12 the key is
                // "OTPR@uz:rwc:document:accepted:1.12", which finds OTPR_As_AcceptedDoc_v1_12 when
                // T is OTPR_v1_12; a root without namespace gives "OTPR@".
                string key = Key(xmlReader.LocalName, xmlReader.NamespaceURI);
                Type type = Search(key, typeof(T));
                // No registered match: deserialize as T itself, whose own root name and namespace
                // must then fit the input or XmlSerializer throws.
                if (type == null)
                {
                    type = typeof(T);
                }

                var serializer = GetXmlSerializer(type, null);
                return (T)serializer.Deserialize(xmlReader);
            }

            throw new InvalidOperationException("Xml root could not be detected. XmlReader object is not at start element");
        }

        public static T Parse<T>(string xmlText) => Parse<T>(xmlText, null);

        public static T Parse<T>(string xmlText, XmlSchemaSet xmlSchemas) => Parse<T>(xmlText, xmlSchemas, null);

        public static T Parse<T>(string xmlText, XmlSchemaSet xmlSchemas, ValidationEventHandler handler)
        {
            using (var reader = new StringReader(xmlText))
            {
                return Deserialize<T>(reader, xmlSchemas, handler);
            }
        }

        public static T Load<T>(string path) => Load<T>(path, null);

        public static T Load<T>(string path, XmlSchemaSet xmlSchemas) => Load<T>(path, xmlSchemas, null);

        public static T Load<T>(string path, XmlSchemaSet xmlSchemas, ValidationEventHandler handler)
        {
            using (var input = File.OpenRead(path))
            {
                return Deserialize<T>(input, xmlSchemas, handler);
            }
        }

        public static void Save(object item, string path, Encoding encoding)
        {
            using (var output = File.Create(path))
            {
                Serialize(item, output, encoding);
            }
        }

        public static byte[] Serialize(object item, Encoding encoding)
        {
            using (var stream = new MemoryStream())
            {
                Serialize(item, stream, encoding);

                return stream.ToArray();
            }
        }

        public static void Serialize(object item, Stream output, Encoding encoding)
        {
            // Indented, with an XML declaration; the encoding chosen here sets both the output
            // bytes and the encoding named in the declaration.
            var xmlWriterSettings = new XmlWriterSettings() { Indent = true, OmitXmlDeclaration = false, Encoding = encoding };

            using (var writer = XmlWriter.Create(output, xmlWriterSettings))
            {
                Serialize(item, writer);
            }
        }

        public static void Serialize(object item, TextWriter textWriter) => Serialize(item, textWriter, false);

        public static void Serialize(object item, TextWriter textWriter, bool addXmlHeader)
        {
            // The TextWriter decides the character encoding; the declaration is written only when
            // addXmlHeader is true.
            var xmlWriterSettings = new XmlWriterSettings() { Indent = true, OmitXmlDeclaration = !addXmlHeader };

            using (var writer = XmlWriter.Create(textWriter, xmlWriterSettings))
            {
                Serialize(item, writer);
            }
        }

        public static void Serialize(object item, XmlWriter xmlWriter)
        {
            // The type's XmlRoot namespace is bound to the empty prefix so the root carries it as
            // a plain xmlns default; it is also passed to the XmlSerializer constructor, whose
            // second argument is the default namespace, so this serializer is cached apart from
            // the one Deserialize uses unless the namespace is null or empty.
            var xmlSpace = XmlSpace(item.GetType());
            var serializerNamespaces = new XmlSerializerNamespaces();
            serializerNamespaces.Add("", xmlSpace);
            var serializer = GetXmlSerializer(item.GetType(), xmlSpace);
            serializer.Serialize(xmlWriter, item, serializerNamespaces);
        }

        public static string ToString(object item) => ToString(item, false);

        public static string ToString(object item, bool addXmlHeader)
        {
            using (var writer = new StringWriter())
            {
                Serialize(item, writer, addXmlHeader);

                return writer.ToString();
            }
        }

        public static XmlDocument ToXml(object item)
        {
            var xml = new XmlDocument();
            xml.LoadXml(ToString(item, false));
            return xml;
        }

        public static XmlSerializer GetXmlSerializer(Type type, string rootName)
        {
            // A null or empty argument gives "<full name>|", so both cases share one entry.
            string key = type.FullName + "|" + (rootName ?? string.Empty);

            // Lookup and construction happen under one lock, so concurrent callers never build two
            // serializers for the same key; later calls only pay for the dictionary lookup.
            lock (_syncLock)
            {
                if (!_serializerCache.TryGetValue(key, out var serializer))
                {
                    serializer = string.IsNullOrEmpty(rootName) ? new XmlSerializer(type) : new XmlSerializer(type, rootName);
                    _serializerCache[key] = serializer;
                }

                return serializer;
            }
        }

        private static XmlReader CreateXmlReader(Stream input, XmlSchemaSet xmlSchemas, ValidationEventHandler handler)
        {
            // Without schemas a plain reader is returned and any handler passed in is ignored.
            if (xmlSchemas == null)
            {
                return XmlReader.Create(input);
            }

            var xmlReaderSettings = new XmlReaderSettings
            {
                Schemas = xmlSchemas,
                ValidationType = ValidationType.Schema,
            };

            // With schemas but no handler, validation errors surface as
            // XmlSchemaValidationException while reading; with a handler they are reported to it
            // instead.
            if (handler != null)
            {
                xmlReaderSettings.ValidationEventHandler += handler;
            }

            return XmlReader.Create(input, xmlReaderSettings);
        }

        private static XmlReader CreateXmlReader(TextReader textReader, XmlSchemaSet xmlSchemas, ValidationEventHandler handler)
        {
            if (xmlSchemas == null)
            {
                return XmlReader.Create(textReader);
            }

            var xmlReaderSettings = new XmlReaderSettings
            {
                Schemas = xmlSchemas,
                ValidationType = ValidationType.Schema,
            };

            if (handler != null)
            {
                xmlReaderSettings.ValidationEventHandler += handler;
            }

            return XmlReader.Create(textReader, xmlReaderSettings);
        }

        private static bool IsXmlSerializable(Type type)
        {
            // IsPublic is true only for top-level types, so IsNestedPublic is needed for public
            // nested ones; abstract types and interfaces are left out since XmlSerializer cannot
            // create them.
            return (type.IsPublic || type.IsNestedPublic) && !type.IsAbstract && !type.IsInterface;
        }

        /// <summary>
        /// string.Format renders a null namespace as empty text, so null and "" both give keys such
        /// as "OTPR@".
        /// </summary>
        private static string Key(string xmlName, string xmlSpace) => string.Format("{0}@{1}", xmlName, xmlSpace);

        public static string Key(Type type)
        {
            // Attributes are read without inheritance: a subclass lacking its own XmlRoot is keyed
            // by its CLR name, not by its base's root.
            foreach (XmlRootAttribute attr in type.GetCustomAttributes(typeof(XmlRootAttribute), false))
            {
                return Key(attr.ElementName, attr.Namespace);
            }

            return Key(type.Name, null);
        }

        /// <summary>
        /// Registers every public concrete type in the assembly, not only document types; running
        /// it again adds no duplicates because Register skips types already listed.
        /// </summary>
        public static void Register(System.Reflection.Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
            {
                if (IsXmlSerializable(type))
                {
                    Register(type);
                }
            }
        }

        /// <summary>
        /// Called directly, a non-public, abstract or interface type throws instead of being
        /// skipped.
        /// </summary>
        public static void Register(Type type)
        {
            if (!IsXmlSerializable(type))
            {
                throw new InvalidOperationException(string.Format("The '{0}' type is not xml serializable", type));
            }

            string key = Key(type);
            // Types with the same root name and namespace share one list, and Search tells them
            // apart by assignability to the requested type.
            if (!_map.TryGetValue(key, out var list))
            {
                _map.Add(key, list = new List<Type>());
            }

            if (!list.Contains(type))
            {
                list.Add(type);
            }
        }

        /// <summary>
        /// Returns the first type in registration order assignable to the requested one, or null;
        /// an unknown key turns the KeyNotFoundException into null so Deserialize falls back to T.
        /// </summary>
        private static Type Search(string key, Type type)
        {
            try
            {
                return _map[key].Find((t) => type.IsAssignableFrom(t));
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
            catch (ArgumentNullException)
            {
                return null;
            }
        }

        public static string XmlSpace(Type type)
        {
            foreach (XmlRootAttribute attr in type.GetCustomAttributes(typeof(XmlRootAttribute), false))
            {
                return attr.Namespace;
            }

            return "";
        }
    }
    #endregion
    public abstract class BaseOTPRTag_v1_11
    {
		public byte[] Serialize(Encoding encoding)
		{
			// The default namespace is chosen by exact runtime type, so only the nine OTPR_As_*
			// 1.11 types get one; any other type, including classes derived from them, keeps the
			// empty string.
			XmlSerializerNamespaces nms = new XmlSerializerNamespaces();
			var ns = "";

			if (GetType() == typeof(OTPR_As_AcceptedDoc_v1_11))
			{
				ns = "uz:rwc:document:accepted:1.11";
			}
			else if (GetType() == typeof(OTPR_As_ProjectDoc_v1_11))
			{
				ns = "uz:rwc:document:project:1.11";
			}
			else if (GetType() == typeof(OTPR_As_ResendDoc_v1_11))
			{
				ns = "uz:rwc:document:resend:1.11";
			}
			else if (GetType() == typeof(OTPR_As_ReviewedDoc_v1_11))
			{
				ns = "uz:rwc:document:reviewed:1.11";
			}
			else if (GetType() == typeof(OTPR_As_ArrivedDoc_v1_11))
			{
				ns = "uz:rwc:document:arrived:1.11";
			}
			else if (GetType() == typeof(OTPR_As_UncreditedDoc_v1_11))
			{
				ns = "uz:rwc:document:uncredited:1.11";
			}
			else if (GetType() == typeof(OTPR_As_ForeignDoc_v1_11))
			{
				ns = "uz:rwc:document::foreign:1.11";
			}
			else if (GetType() == typeof(OTPR_As_EnteredDoc_v1_11))
			{
				ns = "uz:rwc:document::entered:1.11";
			}
			else if (GetType() == typeof(OTPR_As_ExitedDoc_v1_11))
			{
				ns = "uz:rwc_document::exited:1.11";
			}

			// Binding the empty prefix makes the namespace a plain xmlns default; for other types
			// the empty mapping also keeps XmlSerializer from adding its xsi and xsd declarations.
			nms.Add("", ns);

			XmlWriterSettings xmlWriterSettings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = false, Encoding = encoding };

			using (MemoryStream output = new MemoryStream())
			using (var writer = XmlWriter.Create(output, xmlWriterSettings))
			{
				// No namespace argument is given, so the element namespace comes from each type's
				// own XmlRoot, and this shares the cache entry used by XmlParser.Deserialize.
				var serializer = XmlParser.GetXmlSerializer(GetType(), null);

				serializer.Serialize(writer, this, nms);

				return output.ToArray();
			}
		}
	}

	/// <summary>
	/// Carrier entry of version 1.11, all attributes; its Serialize output gets no default
	/// namespace because it is not one of the OTPR_As_* types.
	/// </summary>
	[XmlRoot("CARRIER")]
	public class OTPR_CARRIER_v1_11 : BaseOTPRTag_v1_11
	{
		[XmlAttribute]
		public String address;

		[XmlAttribute]
		public String f1;

		[XmlAttribute]
		public String f2;

		[XmlAttribute]
		public String f3;

		[XmlAttribute]
		public String esr_in;

		[XmlAttribute]
		public String esr_name_in;

		[XmlAttribute]
		public String esr_name_out;

		[XmlAttribute]
		public String esr_out;

		[XmlAttribute]
		public String kod;

		[XmlAttribute]
		public String name;

		[XmlAttribute]
		public String sector_num;

		[XmlAttribute]
		public String status;

		[XmlAttribute]
		public String zd_kod_in;

		[XmlAttribute]
		public String zd_kod_out;
	}
}
