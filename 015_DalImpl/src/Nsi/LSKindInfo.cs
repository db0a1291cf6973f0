using System;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;


namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Вид ЛВ
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class LSKindInfo
	{
		#region Fields (5) 

		/// <summary>
		/// Код
		/// </summary>
		[PrimaryKey]
		[DataMember]
		public string Code { get; set; }

		/// <summary>
		/// Полное наименование
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Сокращенное наименование
		/// </summary>
		[DataMember]
		public string ShortName { get; set; }

		/// <summary>
		/// Полное наименование на русском
		/// </summary>
		[DataMember]
		public string RuName { get; set; }

		/// <summary>
		/// Идентификатор
		/// </summary>
		[DataMember]
		public string Identifier { get; set; }

		#endregion Fields 
	}
}
