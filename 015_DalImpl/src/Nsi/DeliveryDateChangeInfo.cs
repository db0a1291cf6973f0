using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.WebOffice.Dom;


namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Справочник "Причина изменения даты поставок" (DELIVERY_DATE_CHANGE)
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice)]
	[MayBeAmplified]
	[Serializable]
	public class DeliveryDateChangeInfo 
	{
		#region Properties 

		/// <summary>
		/// Код причины - CODE
		/// </summary>
		[PrimaryKey]
		[DataMember]
		public string Code { get; set; }

		/// <summary>
		/// Причина - NAME
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		#endregion Properties 
	}
}
