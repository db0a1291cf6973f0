using System;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Расширенная информация о ж/д в режиме СМГС
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[Serializable]
	public class RailwaySmgsInfo
	{
		#region Fields (10) 

		/// <summary>
		/// Код
		/// </summary>
		[DataMember]
		public string Code { get; set; }

		/// <summary>
		/// Наименование
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Сокращенное наименование ж/д в режиме санкций
		/// </summary>
		[DataMember]
		public string ShortName { get; set; }

		/// <summary>
		/// Расширенная информацию о ж/д в режиме СМГС
		/// </summary>
		[DataMember]
		public RailwayAdministration RailwayAdministration { get; set; }

		#endregion Fields 
	}
}
