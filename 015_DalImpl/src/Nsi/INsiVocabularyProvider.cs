using System;
using System.Data;

using LordaLia.WebOffice.Dom.Core.States;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice.Dom.Nsi {
	/// <summary>
	/// Init receives the context that supplies the moment, language and transactions for lookups.
	/// </summary>
	public interface INsiVocabulary {
		void Init(INsiContextInfo contextInfo);
	}

	public interface INsiContextInfo {
		/// <summary>
		/// All three moments are nullable, so a lookup may have no date to work from.
		/// </summary>
		DateTime? Moment { get; }
		DateTime? MomentFromConsignment { get; }
		DateTime? PaymentMomentFromConsignment { get; }
		string LangIdentifier { get; }
		IDbTransaction CreateTransaction();
	}

	/// <summary>
	/// Позволяет выполнить операцию в тразакции NSI. (записать изменения или откатить в случае исключения)
	/// </summary>
	public interface IDbTransaction : IDisposable {
		/// <summary>
		/// This interface is declared in the enclosing namespace, so here it takes precedence over
		/// System.Data.IDbTransaction imported by the using directive.
		/// </summary>
		IDbConnection GetConnection();
		/// <summary>
		/// Подтвердить успешное выполнение транзакции. Иначе выполнение будет прервано по исключению.
		/// Для отката транзакции надо выбросить исключение.
		/// </summary>
		void MarkAsSuccess();
	}

	public interface INsiVocabularyProvider {
		INsiVocabulary Get(Type vocabularyInterfaceType);

		/// <summary>
		/// The returned IDisposable must be disposed by the caller.
		/// </summary>
		IDisposable AtMoment(DateTime? dateTime);
		IDisposable AtMoment(Consignment Content);
		IDisposable WithLanguage(string LangIdentifier);
	}

	/// <summary>
	/// Extends the non-generic interface so that Get(Type) can return it.
	/// </summary>
	public interface INsiVocabulary<T> : INsiVocabulary {
		PagedArray<T> SelectByQuery(PagedQuery query);
		string GetLastModifiedDT();
		/// <summary>
		/// Получить первую запись по базовому ключу.
		///  Для словарей с трехкомпонентным ключом - по коду станции.
		///  Для векторных словарей - по коду станции и признаку грузоотправки-грузополучения.
		///  Для остальных словарей по однокомпонентному ключу.
		/// </summary>
		T FindFirst(params object[] keys);
	}

	namespace Utils {
		using System.Runtime.Serialization;
		/// <summary>
		/// ВОЗМОЖНЫЕ ЗНАЧЕНИЯ:
		/// 0 = по политике (требуется проверка отprocess_state включения в регион)
		/// 1 = это франкобандероль, которая тарифицируется только вручную
		/// 2 = груз, ТС, которые тарифицируются по КЖД
		/// 3=груз, ТС, которые тарифицируются по СМГС
		/// </summary>
		[DataContract]
		public enum Pricing {
			[EnumMember]
			Policy = 0,
			[EnumMember]
			Manual1 = 1,
			[EnumMember]
			CIM = 2,
		}

		/// <summary>
		/// 0 = внутренее, 1 = экспортное, 2 = импортыное, 3 = транзитное
		/// </summary>
		[DataContract]
		public enum Traffic {
			[EnumMember]
			Inner = 0,
			[EnumMember]
			Export = 1,
			[EnumMember]
			Import = 2,
			[EnumMember]
			Transit = 3
		}
		/// <summary>
		/// 1 = ГУ (все, кроме ГУ-23 и ГУ-29), 2=СМГС, 4=CIM, 8=CIM-SMGS
		/// </summary>
		[DataContract]
		[Flags]
		public enum BlankFamily {
			/// <summary>
			/// Each member is a distinct bit, so one value can name several families; the same bits
			/// appear in NewDocBlankFamily.
			/// </summary>
			[EnumMember]
			Gu = 0x01,
			[EnumMember]
			Smgs = 0x02,
			[EnumMember]
			Cim = 0x04,
			[EnumMember]
			CimSmgs = 0x08
		};
	}
}
