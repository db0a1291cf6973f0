using System;
using System.Xml.Serialization;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.Validation;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Вид Тарифного сбора
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class TariffKindPaymentInfo
	{
		#region Fields (4) 

		/// <summary>
		/// Код
		/// </summary>
		[PrimaryKey]
		[DataMember]
		[UIntValidator(2)]
		public string Code { get; set; }

		/// <summary>
		/// Наименование
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Старый код
		/// </summary>
		[DataMember]
		public String CodeOld { get; set; }

		/// <summary>
		/// Флаг указания основания
		/// </summary>
		[DataMember]
		public bool? HasCalculationReasonText { get; set; }

		#endregion Fields 
	}
}
