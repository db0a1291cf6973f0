using System;
using System.Runtime.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Типы контейнеров согласно UTLC - <see cref="Container"/>
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class TypicalContainerCapacityInfo
	{
		#region Fields (6) 

		/// <summary>
		/// Код
		/// </summary>
		[PrimaryKey]
		[DataMember]
		[MaxLenValidator(4)]
		public string Code { get; set; }

		/// <summary>
		/// Полное наименование
		/// </summary>
		[DataMember]
		public String FullName { get; set; }

		/// <summary>
		/// Знак собственника
		/// </summary>
		[DataMember]
		public String Sign { get; set; }

		/// <summary>
		/// Вид собственности
		/// </summary>
		[DataMember]
		public String KindName { get; set; }

		/// <summary>
		/// Грузоподъемность
		/// </summary>
		[DataMember]
		[UIntValidator(4)]
		public uint? GrossWeight { get; set; }

		/// <summary>
		/// Длина
		/// </summary>
		[DataMember]
		[UIntValidator]
		public uint? Length { get; set; }

		#endregion Fields 
	}
}
