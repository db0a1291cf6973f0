using System;
using System.Xml.Serialization;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.Validation;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Вид объекта охраны
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class GuardKindInfo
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
