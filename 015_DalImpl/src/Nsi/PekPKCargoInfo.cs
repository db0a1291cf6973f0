using System;
using System.Xml.Serialization;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;


namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// PEK_PK_CARGO_INFO
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class PekPKCargoInfo
	{
		#region Fields
		/// <summary>
		/// Код ЕСР ПЭК
		/// </summary>
		[PrimaryKey]
		[DataMember]
		public string EsrCode { get; set; }
		
		/// <summary>
		/// Название ПЭК
		/// </summary>
		[DataMember]
		public string EsrName { get; set; }
		
		/// <summary>
		/// Код ПЭК прикладной
		/// </summary>
		[DataMember]
		public string PKCode { get; set; }
		
		/// <summary>
		/// Название ПП
		/// </summary>
		[DataMember]
		public string PKName { get; set; }
		
		/// <summary>
		/// Тип ПЭК
		/// </summary>
		[DataMember]
		public string PKType { get; set; }
		
		/// <summary>
		/// Код собственника ПЭК
		/// </summary>
		[DataMember]
		public string OwnerCode { get; set; }
		
		/// <summary>
		/// EDRPOU собственника ПЭК
		/// </summary>
		[DataMember]
		public string OwnerEdrpou { get; set; }
		
		/// <summary>
		/// Название собственника ПЭК
		/// </summary>
		[DataMember]
		public string OwnerName { get; set; }
		
		/// <summary>
		/// Тип лицензионного договора УЗ и владельца ПЭК
		/// </summary>
		[DataMember]
		public string ContractType { get; set; }
		
		/// <summary>
		/// Код операции
		/// </summary>
		[DataMember]
		public string OperType { get; set; }
		
		/// <summary>
		/// Максимальный зафиксированный объем погрузки/выгрузки в ПЭК
		/// </summary>
		[DataMember]
		public string VagMax { get; set; }
		
		/// <summary>
		/// Максимальный фактический объем погрузки/выгрузки в ПЭК
		/// </summary>
		[DataMember]
		public string VagMaxReal { get; set; }
		
		/// <summary>
		/// Код груза по ЕТСНГ
		/// </summary>
		[DataMember]
		public string Cargo { get; set; }
		#endregion Fields
	}
}
