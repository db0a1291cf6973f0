using System;
using System.Runtime.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Типы контейнеров согласно CIM - <see cref="Container"/>
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[Serializable]
	public class CimTypicalContainerCapacityInfo
	{
		#region Fields (6) 

		/// <summary>
		/// Код
		/// </summary>
		[PrimaryKey]
		[DataMember]
		[UIntValidator(10)]
		public string Code { get; set; }

		/// <summary>
		/// Наименование
		/// </summary>
		[DataMember]
		[MaxLenValidator(120)]
		public string Name { get; set; }

		/// <summary>
		/// Наименование на немецком
		/// </summary>
		[DataMember]
		public string GermanName { get; set; }

		#endregion Fields 
	}
}
