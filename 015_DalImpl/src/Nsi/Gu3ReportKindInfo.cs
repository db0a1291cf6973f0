using System;
using System.Runtime.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Вид отчёта ГУ-3
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class Gu3ReportKindInfo
	{
		#region Fields (2) 

		/// <summary>
		/// Код
		/// </summary>
		[PrimaryKey]
		[DataMember]
		[MaxLenValidator(2)]
		public string Code { get; set; }

		/// <summary>
		/// Наименование
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		#endregion Fields 
	}
}
