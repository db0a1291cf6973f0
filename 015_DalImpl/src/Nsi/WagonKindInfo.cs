using System;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Общая информация о виде вагона
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class WagonKindInfo
	{
		#region Fields (4) 

		/// <summary>
		/// Код
		/// </summary>
		[PrimaryKey]
		[DataMember]
		public string Code { get; set; }

		/// <summary>
		/// Наименование
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Сокращенное наименование
		/// </summary>
		[DataMember]
		public string ShortName { get; set; }

		/// <summary>
		/// Код главного вида вагона
		/// </summary>
		[DataMember]
		public string CodeMain { get; set; }

		#endregion Fields 
	}
}
