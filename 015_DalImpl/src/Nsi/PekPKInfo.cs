using System;
using System.Xml.Serialization;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;


namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Информация о ПЭК, в котором есть хотя бы один склад или ПП
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class PekPKInfo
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
		/// Максимальный зафиксированный объем погрузки/выгрузки в ПП
		/// </summary>
		[DataMember]
		public string PKVagMax { get; set; }
		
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
		/// Максимальный зафиксированный объем погрузки/выгрузки в ПЭК
		/// </summary>
		[DataMember]
		public string OwnerVagMax { get; set; }
		#endregion Fields
	}
}
