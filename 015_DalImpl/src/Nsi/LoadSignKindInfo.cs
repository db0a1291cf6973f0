using System;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Признак загрузки
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class LoadSignKindInfo
	{
		#region Fields (3) 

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

		#endregion Fields 
	}
}
