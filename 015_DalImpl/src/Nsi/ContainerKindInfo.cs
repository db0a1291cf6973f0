using System;
using System.Runtime.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Виды собственности контейнеров - <see cref="Container"/>
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class ContainerKindInfo
	{
		#region Fields (6) 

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
