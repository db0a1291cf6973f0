using System;
using System.Runtime.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Сведения о сборе
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class PaymentInfo
	{
		#region Fields (3) 

		/// <summary>
		/// Код СГР
		/// </summary>
		[PrimaryKey]
		[DataMember]
		[UIntValidator(6)]
		public string SgrCode { get; set; }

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

		#endregion Fields 
	}
}
