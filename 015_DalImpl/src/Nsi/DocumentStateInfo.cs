using System;
using System.Xml.Serialization;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;


namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Справочник "Состояние документов"(DOCUMENT_STATE)
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class DocumentStateInfo
	{
		#region Fields
		/// <summary>
		/// Идентификатор(IDENTIFIER)
		/// </summary>
		[DataMember]
		public string Identifier { get; set; }
		
		/// <summary>
		/// Название(NAME)
		/// </summary>
		[DataMember]
		public string Name { get; set; }
		
		/// <summary>
		/// Название укр.(NAME_VALUE)
		/// </summary>
		[DataMember]
		public string RussianName { get; set; }
		
		/// <summary>
		/// Код(CODE)
		/// </summary>
		[PrimaryKey]
		[DataMember]
		public string Code { get; set; }
		
		/// <summary>
		/// Описание(DESCRIPTION)
		/// </summary>
		[DataMember]
		public string Description { get; set; }
		#endregion Fields
	}
}
