using System;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Заявительне органічення відправника - <see cref="Remarks"/>
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class SenderStatementInfo
	{
		#region Fields (3) 

		/// <summary>
		/// Код
		/// </summary>
		[PrimaryKey]
		[DataMember]
		[MaxLenValidator(4)]
		public String Code { get; set; }

		/// <summary>
		/// Наименование
		/// </summary>
		[DataMember]
		public String Name { get; set; }

		/// <summary>
		/// Признак необходимости текста
		/// 1 - необходим текст
		/// </summary>
		[DataMember]
		public bool? HasText { get; set; }

		#endregion Fields 
	}
}
