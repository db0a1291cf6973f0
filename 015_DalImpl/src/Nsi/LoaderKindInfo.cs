using System;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Вид погрузки
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class LoaderKindInfo
	{
		#region Fields (3) 

		/// <summary>
		/// Код
		/// </summary>
		[PrimaryKey]
		[DataMember]
		[UIntValidator(1)]
		public String Code { get; set; }

		/// <summary>
		/// Наименование
		/// </summary>
		[DataMember]
		public String Name { get; set; }

		#endregion Fields 
	}
}
