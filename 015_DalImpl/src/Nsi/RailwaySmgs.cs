using System;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Дорога согласно классификатору СМГС
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class RailwaySmgs
	{
		#region Fields (5) 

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
		/// Сокращенное наименование ж/д в режиме санкций
		/// </summary>
		[DataMember]
		public string ShortName { get; set; }

		#endregion Fields 
	}
}
