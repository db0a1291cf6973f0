using System;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Классификация "Особых условий" (SPEC_COND)
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice)]
	[Serializable]
	[MayBeAmplified]
	public class SpecialCondition
	{
		/// <summary>
		/// Уникальный код класса (CODE)
		/// </summary>
		[PrimaryKey]
		[DataMember]
		[UIntValidator(10)]
		[RegexValidator(@"^\d{1,3}$", System.Diagnostics.TraceEventType.Warning, "Код особливої умови повинен складатись якнайбільше з трьох цифр.")]
		public string Code { get; set; }

		/// <summary>
		/// Наименование a(NAME)
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Формат сообщения в ГУ29(MESSAGE)
		/// </summary>
		[DataMember]
		public string Message { get; set; }

		/// <summary>
		/// Необходимый параметр в сообщении - номер поезда, вагона, контейнера и т.п.
		/// </summary>
		[DataMember]
		public string Parameter { get; set; }
	}
}
