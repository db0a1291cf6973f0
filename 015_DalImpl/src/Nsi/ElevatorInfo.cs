using System;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Информация о элеваторе
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class ElevatorInfo
	{
		#region Fields (4) 

		/// <summary>
		/// ЕГРПОУ
		/// </summary>
		[PrimaryKey]
		[DataMember]
		public string Edrpou { get; set; }

		/// <summary>
		/// Наименование
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Код ЕСР станции
		/// </summary>
		[DataMember]
		public string EsrCode { get; set; }

		/// <summary>
		/// Наименование ЕСР станции
		/// </summary>
		[DataMember]
		public string EsrName { get; set; }

		/// <summary>
		/// Флаг "Право согласования"
		/// </summary>
		[DataMember]
		public bool? EOrderApproverFlag { get; set; }
		#endregion Fields 
	}
}
