using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
	/// <summary>
	/// Базовый класс для описания формата XML-Пакета документов 
	/// </summary>
	public abstract class BaseOTPRTag_v1_6
	{
		public Byte[] Serialize(System.Text.Encoding encoding)
		{
			XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();
			// добавляем пустое пространство имен 
			var tag_ns = "";
			// These strings repeat the BaseChange_v1_6 namespace constants and must match them
			// character for character for the same kind of document. The checks use the exact
			// runtime type. Any other type, such as OTPR_CARRIER_v1_6, gets no mapped namespace
			// from this chain.
			if (this.GetType() == typeof(OTPR_As_AcceptedDoc_v1_6)) 
			{
				tag_ns = "uz:rwc:document:accepted:1.6";
			}
			else if (this.GetType() == typeof(OTPR_As_ProjectDoc_v1_6))
			{
				tag_ns = "uz:rwc:document:project:1.6";
			}
			else if (this.GetType() == typeof(OTPR_As_ResendDoc_v1_6))
			{
				tag_ns = "uz:rwc:document:resend:1.6";
			}
			else if (this.GetType() == typeof(OTPR_As_ReviewedDoc_v1_6))
			{
				tag_ns = "uz:rwc:document:reviewed:1.6";
			}
			else if (this.GetType() == typeof(OTPR_As_ArrivedDoc_v1_6))
			{
				tag_ns = "uz:rwc:document:arrived:1.6";
			}
			else if (this.GetType() == typeof(OTPR_As_UncreditedDoc_v1_6))
			{
				tag_ns = "uz:rwc:document:uncredited:1.6";
			}
			else if (this.GetType() == typeof(OTPR_As_ForeignDoc_v1_6))
			{
				tag_ns = "uz:rwc:document::foreign:1.6";
			}
			else if (this.GetType() == typeof(OTPR_As_EnteredDoc_v1_6))
			{
				tag_ns = "uz:rwc:document::entered:1.6";
			}
			else if (this.GetType() == typeof(OTPR_As_ExitedDoc_v1_6))
			{
				tag_ns = "uz:rwc_document::exited:1.6";
			}

			xmlns.Add("", tag_ns);
			// указываем настройки создания xml-файла 
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			// Unlike BaseChange_v1_6.Serialize, the XML declaration is always written, and it
			// names the encoding passed in.
			settings.OmitXmlDeclaration = false;
			settings.Encoding = encoding;

			using (MemoryStream stream = new MemoryStream())
			{
				using (XmlWriter writer = XmlTextWriter.Create(stream, settings))
				{
					var type = this.GetType();
					// Unlike BaseChange_v1_6.Serialize, no default namespace is passed to the
					// serializer.
					XmlSerializer xml = new XmlSerializer(this.GetType());
					xml.Serialize(writer, this, xmlns);

					return stream.ToArray();
				}
			}
		}
	}

	/// <summary>
	/// Тег 'CARRIER' - сведения о перевозчике
	/// </summary>
	[XmlRoot("CARRIER")]
	public class OTPR_CARRIER_v1_6 : BaseOTPRTag_v1_6
	{
		#region properties

		/// <summary>
		/// код входной автоматической границы
		/// </summary>
		[XmlAttribute]
		public String esr_in;

		/// <summary>
		/// Наименование автоматическая граница в отправочном документе (входная)
		/// </summary>
		[XmlAttribute]
		public String esr_name_in;

		/// <summary>
		/// Наименование автоматическая граница в отправочном документе (выходная)
		/// </summary>
		[XmlAttribute]
		public String esr_name_out;

		/// <summary>
		/// код выходной автоматической границы
		/// </summary>
		[XmlAttribute]
		public String esr_out;

		/// <summary>
		/// Код перевозчика или его структурного подразделения
		/// </summary>
		[XmlAttribute]
		public String kod;

		/// <summary>
		/// Наименование перевозчика или его структурного подразделения
		/// </summary>
		[XmlAttribute]
		public String name;

		/// <summary>
		/// Код дорожного участка
		/// </summary>
		[XmlAttribute]
		public String sector_num;

		/// <summary>
		/// Код дороги входной границы 
		/// </summary>
		[XmlAttribute]
		public String zd_kod_in;

		/// <summary>
		/// Код дороги выходной границы 
		/// </summary>
		[XmlAttribute]
		public String zd_kod_out;

		#endregion
	}
}
