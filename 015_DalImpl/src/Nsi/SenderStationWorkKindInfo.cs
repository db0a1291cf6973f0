using System;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Вид работы на станции отправления. код типа работы <seealso cref="Operation.WorkKind"/>
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class SenderStationWorkKindInfo
	{
		#region Fields (3) 

		/// <summary>
		/// Код
		/// </summary>
		[PrimaryKey]
		[DataMember]
		public string Code { get; set; }

		/// <summary>
		/// Наименование технологии
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		#endregion Fields 
	}
}
