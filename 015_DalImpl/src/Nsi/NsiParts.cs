/*
 * Plain data classes for reference records: cargo codes, stations, railway administrations,
 * countries, currencies, packaging, rolling stock and similar lookup entries. Each is marked for
 * DataContract serialization, and most carry attributes from LordaLia.Validation that check codes
 * by pattern, length or integer form, with a PrimaryKey mark on the key property. Objects nest:
 * Terminal holds a Station, a Station holds a RailwayAdministration, and that holds a Country.
 * MapField attributes on Station and RailwayAdministration pair flat names with dotted paths into
 * those nested objects. Terminal and TerminalExt are the only classes with logic: read-only
 * display strings built from the nested objects.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using LordaLia.Validation;
using LordaLia.WebOffice.Dom.MarkPublic;
using LordaLia.WebOffice.Dom.Nsi;
using LordaLia.WebOffice.Dom.Utils;
namespace LordaLia.WebOffice.Dom.Nsi
{
    #region TransportContract
    /// <summary>
    /// Groups a contract number with payer-code, transit payer-code and sender-code arrays. Begin
    /// and End are plain strings, so nothing here checks their format or that End follows Begin.
    /// ClientId is the only property without a DataMember mark.
    /// </summary>
    public class TransportContract
    {
        public string ClientId { get; set; }

        /// <summary>
        /// The arrays are never initialized here, so a new instance holds null rather than an empty
        /// array; callers must check before iterating.
        /// </summary>
        [DataMember]
        public PayerCodeInfo[] PayerCodeInfos { get; set; }

        [DataMember]
        public PayerCodeInfo[] TransitPayerCodeInfos { get; set; }

        [DataMember]
        public string Number { get; set; }

        [DataMember]
        public string Begin { get; set; }

        [DataMember]
        public string End { get; set; }

        [DataMember]
        public SenderCodeInfo[] SenderCodeInfos { get; set; }
    }
    #endregion

    #region ScrapType
    /// <summary>
    /// Code accepts one to three digits only: "7" and "123" pass, while "1234" or "12a" fail with
    /// the attached message. Name is limited to 100 characters.
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class ScrapType
    {
        /// <summary>
        /// Идентификатор типа боя
        /// </summary>
        [PrimaryKey]
        [DataMember]
        [RegexValidator(@"^\d{1,3}$", @"Код брухту повинен складатись якнайбільше з трьох цифр.")]
        public string Code { get; set; }

        /// <summary>
        /// Наименование типа боя
        /// </summary>
        [DataMember]
        [MaxLenValidator(100)]
        public string Name { get; set; }
    }
    #endregion

    #region Country
    /// <summary>
    /// A country record keyed by Code. Country objects are nested inside RailwayAdministration, and
    /// Terminal formats them for display.
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class Country
    {
        /// <summary>
        /// Code must be exactly three digits: "123" passes, while "12" or "1234" fail.
        /// </summary>
        [PrimaryKey]
        [DataMember]
        [RegexValidator(@"^\d{3}$", @"Код країни повинен складатись з трьох цифр.")]
        public string Code { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Alpha2 { get; set; }
    }
    #endregion

    #region Terminal
    /// <summary>
    /// A terminal record whose stored properties are plain data. Edrpou, TerminalStation and
    /// TerminalStationCountry are computed on every read from the other properties and the nested
    /// Station.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Terminal
    {
        [DataMember]
        public string Code { get; set; }

        /// <summary>
        /// Joins EdrpouCode and BusinessUnitNum with an underscore. For example, EdrpouCode
        /// "12345678" with BusinessUnitNum "01" gives "12345678_01", and with an empty
        /// BusinessUnitNum it gives "12345678".
        /// </summary>
        [DataMember]
        public string Edrpou
        {
            get
            {
                // When EdrpouCode is null or empty the result is null, even if BusinessUnitNum is
                // set, so a unit number is never shown on its own.
                if (string.IsNullOrEmpty(EdrpouCode))
                    return null;
                return string.IsNullOrEmpty(BusinessUnitNum) ? EdrpouCode : EdrpouCode + "_" + BusinessUnitNum;
            }
            // DataContractSerializer needs a set accessor on a DataMember property. The empty
            // setter accepts and discards any incoming value, so the getter always rebuilds the
            // result from EdrpouCode and BusinessUnitNum.
            set { }
        }

        /// <summary>
        /// This is the stored half of Edrpou; assign it, not Edrpou, to change the combined value.
        /// </summary>
        [DataMember]
        public string EdrpouCode { get; set; }

        [DataMember]
        public string BusinessUnitNum { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ShortName { get; set; }

        [DataMember]
        public Station Station { get; set; }

        [DataMember]
        public string ModeOfTransportation { get; set; }

        /// <summary>
        /// Builds a display label for Station as "(EsrCode) Name", or just Name when EsrCode is
        /// null or empty.
        /// </summary>
        [DataMember]
        public string TerminalStation
        {
            get
            {
                if (Station == null)
                    return null;
                // For example, EsrCode "123456" with Name "Alpha" gives "(123456) Alpha". With a
                // null Name the result is only the prefix "(123456) ", and with both empty it is
                // "".
                string prefix = string.IsNullOrEmpty(Station.EsrCode) ? "" : "(" + Station.EsrCode + ") ";
                return prefix + Station.Name;
            }
            // The empty setter discards assigned values for the same reason as on Edrpou.
            set { }
        }

        [DataMember]
        public string TerminalStationCountry
        {
            get
            {
                // Every link in Station → RailwayAdministration → Country is checked, so a missing
                // administration or country yields null instead of throwing.
                if (Station == null || Station.RailwayAdministration == null || Station.RailwayAdministration.Country == null)
                    return null;
                Country country = Station.RailwayAdministration.Country;
                // For example, Country Code "123" with Name "Beta" gives "(123) Beta", and an
                // empty Code gives just "Beta".
                string prefix = string.IsNullOrEmpty(country.Code) ? "" : "(" + country.Code + ") ";
                return prefix + country.Name;
            }
            set { }
        }
    }
    #endregion

    #region TerminalExt
    /// <summary>
    /// Adds a second station, StationExp, and several text attributes to Terminal. All of
    /// Terminal's computed properties still work from the base Station.
    /// </summary>
    [Serializable]
    [DataContract]
    public class TerminalExt : Terminal
    {
        [DataMember]
        public Station StationExp { get; set; }

        [DataMember]
        public string TerminalStationExp
        {
            get
            {
                // Same formatting as TerminalStation, applied to StationExp: "(EsrCode) Name", or
                // Name alone without a code, and null when StationExp is absent.
                if (StationExp == null)
                    return null;
                string prefix = string.IsNullOrEmpty(StationExp.EsrCode) ? "" : "(" + StationExp.EsrCode + ") ";
                return prefix + StationExp.Name;
            }
            set { }
        }

        [DataMember]
        public string OverloadDirection { get; set; }

        [DataMember]
        public string NGroupOfCargo { get; set; }

        [DataMember]
        public string TotalProcessingCapacity { get; set; }

        [DataMember]
        public string MesplanAgreement { get; set; }
    }
    #endregion

    #region InsuranceCompany
    /// <summary>
    /// Code accepts one or two digits ("5", "42"), and Name is limited to 200 characters. ShortName
    /// and Address have no validators.
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class InsuranceCompany
    {
        [PrimaryKey]
        [DataMember]
        [RegexValidator(@"^\d{1,2}$", @"Код страхової компанії повинен складатись якнайбільше з двох цифр.")]
        public string Code { get; set; }
        [DataMember]
        [MaxLenValidator(200)]
        public string Name { get; set; }
        [DataMember]
        public string ShortName { get; set; }
        [DataMember]
        public string Address { get; set; }
    }
    #endregion

    #region EtsngToGngInfo
    /// <summary>
    /// A pairing of an ETSNG code with a GNG code, with names, keyed on EtsngCode.
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class EtsngToGngInfo
    {
        [PrimaryKey]
        [DataMember]
        public string EtsngCode { get; set; }

        [DataMember]
        public string EtsngName { get; set; }

        [DataMember]
        public string EtsngNameRU { get; set; }

        [DataMember]
        public string GngCode { get; set; }

        [DataMember]
        public string GngName { get; set; }
    }
    #endregion

    #region GngToEtsngInfo
    /// <summary>
    /// This class has exactly the same properties and key as EtsngToGngInfo, so both hold a record
    /// of the same shape.
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class GngToEtsngInfo
    {
        [PrimaryKey]
        [DataMember]
        public string EtsngCode { get; set; }

        [DataMember]
        public string EtsngName { get; set; }

        [DataMember]
        public string EtsngNameRU { get; set; }

        [DataMember]
        public string GngCode { get; set; }

        [DataMember]
        public string GngName { get; set; }
    }
    #endregion

    #region CargoGuardInfo
    /// <summary>
    /// Keyed on EtsngCode alone, although it also carries GNG and enumeration fields; none of them
    /// is validated here.
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class CargoGuardInfo
    {
        [PrimaryKey]
        [DataMember]
        public string EtsngCode { get; set; }

        [DataMember]
        public string EtsngName { get; set; }

        [DataMember]
        public string GngCode { get; set; }

        [DataMember]
        public string GngName { get; set; }

        [DataMember]
        public string Remark { get; set; }

        [DataMember]
        public string EnumerationNumber { get; set; }

        [DataMember]
        public string EnumerationCode { get; set; }

        [DataMember]
        public string EnumerationName { get; set; }
    }
    #endregion

    #region PackSmgsInfo
    /// <summary>
    /// Keyed on MnemoCode rather than Code. No property has a validator.
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class PackSmgsInfo
    {
        [PrimaryKey]
        [DataMember]
        public string MnemoCode { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Kind { get; set; }

        [DataMember]
        public string KindRU { get; set; }

        [DataMember]
        public string CodesBySize { get; set; }
    }
    #endregion

    #region NsiCarrierSmgsInfo
    /// <summary>
    /// Holds the railway administration as flat code and name strings rather than a nested
    /// RailwayAdministration, so no MapField is needed.
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class NsiCarrierSmgsInfo
    {
        [PrimaryKey]
        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ShortName { get; set; }

        [DataMember]
        public string RailwayAdministrationCode { get; set; }

        [DataMember]
        public string RailwayAdministrationName { get; set; }

        [DataMember]
        public string TrackWidth { get; set; }
    }
    #endregion

    #region WagonModelInfo
    /// <summary>
    /// Every value, including counts, tare, years and capacity, is a string, so no numeric parsing
    /// or range checks happen here. The class has no PrimaryKey and no MayBeAmplified mark.
    /// </summary>
    [Serializable]
    [DataContract]
    public class WagonModelInfo
    {
        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Model { get; set; }

        [DataMember]
        public string Kind { get; set; }

        [DataMember]
        public string Specialization { get; set; }

        [DataMember]
        public string BuildingPlant { get; set; }

        [DataMember]
        public string CarryingCapacity { get; set; }

        [DataMember]
        public string TareMin { get; set; }

        [DataMember]
        public string TareMax { get; set; }

        [DataMember]
        public string TareMinExp { get; set; }

        [DataMember]
        public string TareMinExpUA { get; set; }

        [DataMember]
        public string LengthByAxes { get; set; }

        [DataMember]
        public string AxesCount { get; set; }

        [DataMember]
        public string AxesLoad { get; set; }

        [DataMember]
        public string Volume { get; set; }

        [DataMember]
        public string BoilerCaliber { get; set; }

        [DataMember]
        public string CartModel { get; set; }

        [DataMember]
        public string ProductionStartYear { get; set; }

        [DataMember]
        public string ProductionEndYear { get; set; }

        [DataMember]
        public string NormativeTermOfService { get; set; }

        [DataMember]
        public string ConditionalTypeInv { get; set; }

        [DataMember]
        public string ConditionalTypeOwn { get; set; }

        [DataMember]
        public string TankCodeSmgs1 { get; set; }

        [DataMember]
        public string TankCodeSmgs2 { get; set; }

        [DataMember]
        public string TankCodeSign { get; set; }

        [DataMember]
        public string Size { get; set; }

        [DataMember]
        public string WagonsCount { get; set; }

        [DataMember]
        public string UseByUZ { get; set; }
    }
    #endregion

    #region NGEtsngInfo
    /// <summary>
    /// A bare code and name pair with no key mark and no validators.
    /// </summary>
    [Serializable]
    [DataContract]
    public class NGEtsngInfo
    {
        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
    #endregion

    #region EtsngInfo
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class EtsngInfo
    {
        /// <summary>
        /// The six-digit pattern is reported at Warning level, and UIntValidator adds a separate
        /// check with argument 10. For example, "012345" matches the pattern, while "12345"
        /// triggers the warning.
        /// </summary>
        [PrimaryKey]
        [DataMember]
        [RegexValidator(@"^\d{6}$", TraceEventType.Warning, @"Код вантажу по ЄТСНВ повинен складатися з шести цифр.")]
        [UIntValidator(10)]
        public string Code { get; set; }

        [DataMember]
        [MaxLenValidator(1000)]
        public string Name { get; set; }

        [DataMember]
        public string Class { get; set; }

        /// <summary>
        /// The nullable flags give three states, where null is distinct from false.
        /// </summary>
        [DataMember]
        public bool? IsPerishable { get; set; }

        [DataMember]
        public bool? IsPourCompatible { get; set; }

        [DataMember]
        public bool? IsCargo { get; set; }
    }
    #endregion

    #region EtsngInfoFromGngVocabularySelectorType
    /// <summary>
    /// Has no members, so an instance carries no data.
    /// </summary>
    public class EtsngInfoFromGngVocabularySelectorType
    {
    }
    #endregion

    #region ExceptionalTariff
    /// <summary>
    /// Pairs a code with an AbstractNormativeAct object; neither property is validated.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ExceptionalTariff
    {
        [DataMember]
        public string Code { get; set; }
        [DataMember]
        public AbstractNormativeAct AbstractNormativeAct { get; set; }
    }
    #endregion

    #region Currency
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class Currency
    {
        /// <summary>
        /// Only the length is limited, to at most three characters. No pattern is enforced, so "ab"
        /// or "usd" pass as well as three capitals.
        /// </summary>
        [PrimaryKey]
        [DataMember]
        [MaxLenValidator(3)]
        public string Code { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Sign { get; set; }

        /// <summary>
        /// Rem is nullable, so absence is kept apart from zero; IntValidator is applied to it.
        /// </summary>
        [DataMember]
        [IntValidator]
        public int? Rem { get; set; }
    }
    #endregion

    #region CurrencyFullVocabularySelectorType
    public class CurrencyFullVocabularySelectorType
    {
    }
    #endregion

    #region Person
    /// <summary>
    /// All fields are optional strings with no validators, so an empty Person is a valid instance.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Person
    {
        [DataMember]
        public string FirstName { get; set; }
        [DataMember]
        public string LastName { get; set; }
        [DataMember]
        public string MiddleName { get; set; }
        [DataMember]
        public string Position { get; set; }
        [DataMember]
        public string PassportNumber { get; set; }
        [DataMember]
        public string PassportSeries { get; set; }
        [DataMember]
        public string HomeAddress { get; set; }
    }

    #endregion

    #region LocomotiveKindInfo
    /// <summary>
    /// Like OwnerKindInfo, UseAsKindInfo and SealOwnerKindInfo, this is a code-name pair whose Code
    /// carries UIntValidator(1).
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class LocomotiveKindInfo
    {
        [PrimaryKey]
        [DataMember]
        [UIntValidator(1)]
        public string Code { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
    #endregion

    #region SubmittedInsteadKindInfo
    /// <summary>
    /// Unlike its sibling kind classes, Code here has no validator at all.
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class SubmittedInsteadKindInfo
    {
        [DataMember]
        [PrimaryKey]
        public string Code { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
    #endregion

    #region UseAsKindInfo
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class UseAsKindInfo
    {
        [DataMember]
        [PrimaryKey]
        [UIntValidator(1)]
        public string Code { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
    #endregion

    #region OwnerKindInfo
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class OwnerKindInfo
    {
        [PrimaryKey]
        [DataMember]
        [UIntValidator(1)]
        public string Code { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
    #endregion

    #region RollingStockInfo
    /// <summary>
    /// The Code is checked with UIntValidator(3), and the rest are descriptive flags.
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class RollingStockInfo
    {
        [PrimaryKey]
        [DataMember]
        [UIntValidator(3)]
        public string Code { get; set; }
        [DataMember]
        public string Name { get; set; }
        /// <summary>
        /// CarryingCapacity is a nullable unsigned number here, while WagonModelInfo keeps its
        /// CarryingCapacity as text.
        /// </summary>
        [DataMember]
        public uint? CarryingCapacity { get; set; }
        [DataMember]
        public bool? IsContainer { get; set; }
        [DataMember]
        public bool? IsTrack { get; set; }
        [DataMember]
        public bool? IsRefrigerator { get; set; }
        [DataMember]
        public bool? IsTank { get; set; }
        [DataMember]
        public bool? IsPerishable { get; set; }
        [DataMember]
        public bool? SupportsOverage { get; set; }
        [DataMember]
        public bool? SupportsDangerCargo { get; set; }
    }
    #endregion

    #region SealOwnerKindInfo
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class SealOwnerKindInfo
    {
        [PrimaryKey]
        [DataMember]
        [UIntValidator(1)]
        public string Code { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
    #endregion

    #region SealInfo
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class SealInfo
    {
        [PrimaryKey]
        [DataMember]
        [UIntValidator(10)]
        public string Code { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
    #endregion

    #region RailwayAdministration
    /// <summary>
    /// The MapField pairs link the flat names cntr_Code and cntr_Name to the nested Country's Code
    /// and Name.
    /// </summary>
    [Serializable]
    [DataContract]
    [MapField("cntr_Code", @"Country.Code")]
    [MapField("cntr_Name", @"Country.Name")]
    [MayBeAmplified]
    public class RailwayAdministration
    {
        /// <summary>
        /// The two-digit pattern is reported at Warning level: "07" matches, while "7" triggers the
        /// warning. UIntValidator(10) is a separate check.
        /// </summary>
        [PrimaryKey]
        [DataMember]
        [RegexValidator(@"^\d{2}$", TraceEventType.Warning, @"Код адміністрації повинен складатися із двох цифр.")]
        [UIntValidator(10)]
        public string Code { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ShortName { get; set; }

        [DataMember]
        public string Abbreviation { get; set; }

        /// <summary>
        /// Terminal.TerminalStationCountry reads this through Station, so a null here makes that
        /// property return null.
        /// </summary>
        [DataMember]
        public Country Country { get; set; }
    }
    #endregion

    #region Station
    /// <summary>
    /// The MapField pairs reach up to two levels deep. adm_* names map onto RailwayAdministration,
    /// adm_cntr_* onto RailwayAdministration.Country, rail_* onto Railway, and RailSmgs* onto
    /// RailwaySmgs.
    /// </summary>
    [Serializable]
    [DataContract]
    [MapField("adm_Code", @"RailwayAdministration.Code")]
    [MapField("adm_Name", @"RailwayAdministration.Name")]
    [MapField("adm_ShortName", @"RailwayAdministration.ShortName")]
    [MapField("adm_Abbrev", @"RailwayAdministration.Abbreviation")]
    [MapField("adm_cntr_Code", @"RailwayAdministration.Country.Code")]
    [MapField("adm_cntr_Name", @"RailwayAdministration.Country.Name")]
    [MapField("rail_Code", @"Railway.Code")]
    [MapField("rail_Name", @"Railway.Name")]
    [MapField("rail_ShortName", @"Railway.ShortName")]
    [MapField("RailSmgsCode", @"RailwaySmgs.Code")]
    [MapField("RailSmgsName", @"RailwaySmgs.Name")]
    [MapField("RailSmgsShortName", @"RailwaySmgs.ShortName")]
    [MayBeAmplified]
    public class Station
    {
        /// <summary>
        /// The pattern accepts exactly six or exactly eight digits: "123456" and "12345678" pass,
        /// while "1234567" triggers the warning. MaxLenValidator(10) caps the length separately.
        /// </summary>
        [PrimaryKey]
        [DataMember]
        [RegexValidator(@"^(\d{6}|\d{8})$", TraceEventType.Warning, @"Код Єдиної Мережевої Розмітки повинен складатися з шести цифр.")]
        [MaxLenValidator(10)]
        public string EsrCode { get; set; }

        [DataMember]
        public bool? IsExportStation { get; set; }

        [DataMember]
        public bool? IsPort { get; set; }

        [DataMember]
        [MaxLenValidator(60)]
        public string Name { get; set; }

        [DataMember]
        [MaxLenValidator(120)]
        public string GermanName { get; set; }

        [DataMember]
        [MaxLenValidator(120)]
        public string EnglishName { get; set; }

        /// <summary>
        /// A Station without a RailwayAdministration fails this check with the attached message.
        /// Terminal still handles a null here by returning null from TerminalStationCountry.
        /// </summary>
        [DataMember]
        [NotNullValidator("Не обрано адміністрацію залізниці.")]
        public RailwayAdministration RailwayAdministration { get; set; }

        [DataMember]
        public Railway Railway { get; set; }

        [DataMember]
        public RailwaySmgs RailwaySmgs { get; set; }
    }
    #endregion

    #region GngInfo
    /// <summary>
    /// Code must be exactly eight digits, reported at Warning level. For example, "12345678"
    /// matches, while "1234567" triggers the warning.
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class GngInfo
    {
        [PrimaryKey]
        [DataMember]
        [RegexValidator(@"^\d{8}$", TraceEventType.Warning, @"Код вантажу по ГНВ повинен складатися з восьми цифр.")]
        [UIntValidator(10)]
        public string Code { get; set; }

        [DataMember]
        [MaxLenValidator(1000)]
        public string Name { get; set; }

        [DataMember]
        public string EttClass { get; set; }

        [DataMember]
        public bool? IsCargo { get; set; }
    }
    #endregion

    #region GngInfoFromEtsngVocabularySelectorType
    public class GngInfoFromEtsngVocabularySelectorType
    {
    }
    #endregion

    #region PackInfo
    /// <summary>
    /// A packaging record keyed by Code, with nullable flags that keep null apart from false.
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class PackInfo
    {
        /// <summary>
        /// Code is one to three characters from 0–9 and capital A–Z: "BX" and "1A2" pass, while
        /// "bx" or "ABCD" fail.
        /// </summary>
        [PrimaryKey]
        [DataMember]
        [RegexValidator(@"^[0-9A-Z]{1,3}$", @"Код Виду упаковки повинен складатися з цифр та/або заглавних літер латинського алфавіту.")]
        public string Code { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ShortName { get; set; }

        [DataMember]
        public bool? IsPour { get; set; }

        [DataMember]
        public bool? RequiresPlacesCount { get; set; }
    }
    #endregion

    #region PackInfoVocabularySelectorType
    /// <summary>
    /// Has no members, so an instance carries no data.
    /// </summary>
    public class PackInfoVocabularySelectorType
    {
    }
    #endregion
}
