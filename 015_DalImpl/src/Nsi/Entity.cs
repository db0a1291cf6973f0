/*
 * Serializable data-contract records for reference data: dangerous cargo, station operations,
 * packing and unit codes, intermodal trains and clients. Each class holds only auto-properties.
 * Keys are marked with PrimaryKey and field rules with validator attributes, so checks run
 * wherever those attributes are read, not inside the classes. ClientInfo has a composite key,
 * ordered Code then PayerCode.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;


namespace LordaLia.WebOffice.Dom.Nsi
{
	#region Classes
	/// <summary>
	/// Keyed by UN_Code; Class and SubClass are plain strings with no validators.
	/// </summary>
	[Serializable]
	[DataContract]
	[MayBeAmplified]
	public class UNDangerCargo
	{
		[DataMember]
		[PrimaryKey]
		public string UN_Code { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string Class { get; set; }
		[DataMember]
		public string SubClass { get; set; }
	}

	/// <summary>
	/// Keyed by EsrCode; Operations is kept as one string, not a list.
	/// </summary>
	[Serializable]
	[DataContract]
	[MayBeAmplified]
	public class StationOperation
	{
		[DataMember]
		[PrimaryKey]
		public string EsrCode { get; set; }
		[DataMember]
		public string Adm_Abbrev { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string Operations { get; set; }
	}

	#endregion

	/// <summary>
	/// The Code pattern admits exactly two characters, each 1-9 or an uppercase Latin letter, so
	/// "0A" and "a1" fail while "1B" passes; EnglishName is optional.
	/// </summary>
	[Serializable]
	[DataContract]
	[MayBeAmplified]
	public class PackTsInfo
	{
		/// <summary>
		/// Код виду вантажу, упаковки і пакувальних матеріалів ТС.
		/// </summary>
		[DataMember]
		[PrimaryKey]
		[RegexValidator( @"^[1-9A-Z]{2}$", "Код видів вантажу, упаковки і пакувальних матеріалів ТС повинен складатись з двох літер або цифр.")]
		public string Code { get; set; }

		/// <summary>
		/// Назва виду вантажу, упаковки і пакувальних матеріалів ТС.
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Назва виду вантажу, упаковки і пакувальних матеріалів ТС англійською мовою.
		/// </summary>
		[DataMember]
		public string EnglishName { get; set; }
	}

	/// <summary>
	/// Code must be exactly three uppercase Latin letters: "ABC" passes, "AB1" and "abc" fail.
	/// </summary>
	[Serializable]
	[DataContract]
	[MayBeAmplified]
	public class UnitTsInfo
	{
		/// <summary>
		/// Код одиниці виміру ТС.
		/// </summary>
		[DataMember]
		[PrimaryKey]
		[RegexValidator( @"^[A-Z]{3}$", "Код одиниць виміру ТС повинен складатись з трьох літер.")]
		public string Code { get; set; }

		/// <summary>
		/// Назва одиниці виміру ТС.
		/// </summary>
		[DataMember]
		public string Name { get; set; }
	}

	/// <summary>
	/// Number, not Id, is the key, and is limited to nine characters.
	/// </summary>
	[Serializable]
	[DataContract]
	[MayBeAmplified]
	public class IntermodalTrain
	{
		[DataMember]
		public string Id { get; set; }

		[DataMember]
		[PrimaryKey]
		[MaxLenValidator( 9 )]
		public string Number { get; set; }

		/// <summary>
		/// Only the single character "1" or "2" passes; "3" or "12" fail.
		/// </summary>
		[DataMember]
		[RegexValidator( @"^[12]{1}$", "Ознака парності інтермодального поїзда може приймати значення тільки 1 або 2.")]
		public string Sign { get; set; }
	}

	/// <summary>
	/// The date is held as a string with no key or validator.
	/// </summary>
	[Serializable]
	[DataContract]
	public class IntermodalTrainDate
	{
		[DataMember]
		public string Date { get; set; }
	}


	[Serializable]
	[DataContract]
	public class ClientInfo
	{
		/// <summary>
		/// Code must be non-empty and exactly four digits, e.g. "0123"; the four-digit pattern is
		/// stricter than the ten-character limit.
		/// </summary>
		[DataMember]
		[PrimaryKey(0)]
		[NotEmptyValidator("Не обрано код клієнта")]
		[RegexValidator(@"^\d{4}$", "Код клієнта повинен складатися з чотирьох цифр.")]
		[MaxLenValidator(10)]
		public string Code { get; set; }

		[DataMember]
		[MaxLenValidator(300)]
		public string Name { get; set; }

		[DataMember]
		public string GermanName { get; set; }

		[DataMember]
		public string EnglishName { get; set; }

		/// <summary>
		/// Address is required and capped at 300 characters, whereas Name has the same cap but may
		/// be empty.
		/// </summary>
		[DataMember]
		[MaxLenValidator(300)]
		[NotEmptyValidator("Не зазначена адреса клієнта")]
		public string Address { get; set; }

		[DataMember]
		public string GermanAddress { get; set; }

		[DataMember]
		public string EnglishAddress { get; set; }

		[DataMember]
		[UIntValidator( 25 )]
		public string Account { get; set; }

		[DataMember]
		[MaxLenValidator(100)]
		public string BankFilialName { get; set; }

		[DataMember]
		[MaxLenValidator(100)]
		public string BankCityName { get; set; }

		[DataMember]
		[UIntValidator(15)]
		public string EdrpouCode { get; set; }

		[DataMember]
		[UIntValidator( 3 )]
		public string BusinessUnitNum { get; set; }

		[DataMember]
		[UIntValidator(6)]
		public string Mfo { get; set; }

		/// <summary>
		/// Second part of the composite key; it carries no validators.
		/// </summary>
		[DataMember]
		[PrimaryKey(1)]
		public string PayerCode { get; set; }

		[DataMember]
		[MaxLenValidator(60)]
		public string EMailAddress { get; set; }

		[DataMember]
		[MaxLenValidator(25)]
		public string PhoneNumber { get; set; }

		[DataMember]
		[MaxLenValidator(25)]
		public string FaxNumber { get; set; }

		[DataMember]
		[MaxLenValidator(25)]
		public string VatPayerCode { get; set; }

		/// <summary>
		/// When set, CarrierCode must be four uppercase letters or digits; unlike Code it has no
		/// NotEmpty rule.
		/// </summary>
		[DataMember]
		[RegexValidator(@"^[A-Z0-9]{4}$", "Код одержувача-перевізника на станції переоформлення повинен бути 4-х значним.")]
		public string CarrierCode { get; set; }

		[DataMember]
		public string CarrierName { get; set; }

		/// <summary>
		/// Nullable, so the flag can stay unset rather than false.
		/// </summary>
		[DataMember]
		public Boolean? IsRailwayDepartment { get; set; }
	}
}
