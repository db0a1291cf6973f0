using System;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.Validation;
using System.Runtime.Serialization;


namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Вид определения массы - <see cref="Consignment.WeightKind"/>
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class WeighingMethodKindInfo
	{
		#region Fields (3) 

		/// <summary>
		/// Код
		/// </summary>
		[PrimaryKey]
		[DataMember]
		[UIntValidator(10)]
		public String Code { get; set; }

		/// <summary>
		/// Наименование
		/// </summary>
		[DataMember]
		public String Name { get; set; }

		#endregion Fields 
	}
}
