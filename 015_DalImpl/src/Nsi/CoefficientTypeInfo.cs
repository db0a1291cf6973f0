using System;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Тип коэффициента (DOCT_TRIP_COEFFICIENT)
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[Serializable]
	public class CoefficientTypeInfo
	{
		#region Fields (2) 

		/// <summary>
		/// Код
		/// </summary>
		[PrimaryKey]
		[DataMember]
		[IntValidator]
		public int? Code { get; set; }

		/// <summary>
		/// Наименование технологии
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		#endregion Fields 
	}
}
