/*
 * Turns an XML byte payload shaped as DOC, then BODY, then CONSIGNMENT into objects, using a
 * serializer that XmlParser supplies.
 */
using System.IO;
using System.Xml.Serialization;
using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net {
	[XmlRoot("DOC")]
	public class IxnotraDocument {
		[XmlElement("BODY")]
		public IxnotraDocBody BODY;

		/// <summary>
		/// Malformed XML makes XmlSerializer throw InvalidOperationException rather than return
		/// null.
		/// </summary>
		public static IxnotraDocument Deserialize(byte[] bin) {
			using (MemoryStream ms = new MemoryStream(bin)) {
				XmlSerializer xs = XmlParser.GetXmlSerializer(typeof(IxnotraDocument), null);

				IxnotraDocument doc = (IxnotraDocument)xs.Deserialize(ms);
				return doc;
			}
		}

	}

	public class IxnotraDocBody {
		[XmlElement("CONSIGNMENT")]
		public CONSIGNMENT consignment;
	}
}
