using System;
using System.Xml.Serialization;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;


namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Информация об СЭО
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class ExpeditorInfo
	{
		#region Fields (5) 

		/// <summary>
		/// Код СЭО
		/// </summary>
		[PrimaryKey]
		[DataMember]
		public string Code { get; set; }

		/// <summary>
		/// Наименование СЭО
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Сокращенное наименование СЭО
		/// </summary>
		[DataMember]
		public string ShortName { get; set; }

		/// <summary>
		/// Код администрации ж/д
		/// </summary>
		[DataMember]
		public string AdmCode { get; set; }

		/// <summary>
		/// наименование администрации ж/д
		/// </summary>
		[DataMember]
		public string AdmName { get; set; }

		#endregion Fields 
	}
}
