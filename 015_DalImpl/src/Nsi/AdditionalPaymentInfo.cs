using System;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Общие сведения о дополнительном сборе
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[Serializable]
	public class AdditionalPaymentInfo
	{
		/// <summary>
		/// Код
		/// </summary>
		[DataMember]
		public String Code
		{
			// With IsReference set, one instance referenced twice in a graph is serialized once
			// and then shared.
			get;
			set;
		}

		/// <summary>
		/// Наименование
		/// </summary>
		[DataMember]
		public String Name
		{
			get;
			set;
		}
	}
}
