/*
 * Chooses the blank family, pricing and traffic kind for a pair of stations, and derives a
 * transport type from that result. StationClassification sorts a station into one StationClass by
 * reading its attribute-marked boolean predicates through reflection, then caches the first one
 * that is true. Choose joins the two class names into a property name such as "ReniToBolgrad" and
 * finds that private static property among the partial BlankChooser tables. It then applies
 * optional attribute filters and returns the property's value. ChooseForDeparture adds a
 * ProcessibleByArm filter, and ChooseTransType maps the Traffic of the unfiltered result, the ESR
 * codes and the two countries to a TransType.
 */
using System;
using System.Linq;
using System.Reflection;

namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
    /// <summary>
    /// Класс, определяющий бланк, по которому производить операцию сдачи для двух станций.
    /// </summary>
    public partial class BlankChooser
    {
        #region Attributes
        /// <summary>
        /// Класс станции-основание
        /// </summary>
        public class StationClassAttribute : Attribute
        {
            /// <summary>
            /// Класс станции
            /// </summary>
            public StationClass Class { get; set; }
        }
        #endregion

        #region Enumerations
        /// <summary>
        /// Тип перевезения
        /// </summary>
        public enum TransType
        {
            /// <summary>
            /// Экспортное
            /// </summary>
            Export = 1,
            /// <summary>
            /// Импортное
            /// </summary>
            Import = 2,
            /// <summary>
            /// Транзитное
            /// </summary>
            Transit = 3,
            /// <summary>
            /// Перевозка в страны СНГ
            /// </summary>
            SngExport = 4,
            /// <summary>
            /// Перевозка из страны СНГ
            /// </summary>
            SngImport = 5,
            /// <summary>
            /// Внутреннее
            /// </summary>
            Inner = 8,
            /// <summary>
            /// Внутристанционное
            /// </summary>
            IntraStation = 9,
        }

        /// <summary>
        /// Класс станции
        /// </summary>
        public enum StationClass
        {
            /// <summary>
            /// Ст. ГУ-12
            /// </summary>
            Ordinar = 0,
            /// <summary>
            /// Ст. ЭГУ-12
            /// </summary>
            Exp,
            /// <summary>
            /// Эксп. порт
            /// </summary>
            ExpPort,
            /// <summary>
            /// Приднестровье
            /// </summary>
            Prydnistrovya,
            /// <summary>
            /// Трубные станции
            /// </summary>
            Tube,
            /// <summary>
            /// Рени-порт
            /// </summary>
            ReniPort,
            /// <summary>
            /// Рени
            /// </summary>
            Reni,
            /// <summary>
            /// Болград
            /// </summary>
            Bolgrad,
            /// <summary>
            /// Колея 1435
            /// </summary>
            Gage1435,
            /// <summary>
            /// Эксп. к. 1435
            /// </summary>
            ExportGage1435,
            /// <summary>
            /// ЦИМ
            /// </summary>
            Cim,
            /// <summary>
            /// СМГС
            /// </summary>
            Smgs,
            /// <summary>
            /// СМГС (ЦИМ +)
            /// </summary>
            SmgsCimPlus,
            /// <summary>
            /// смгс (цим -)
            /// </summary>
            SmgsCimMinus,
            /// <summary>
            /// Эксп. пп
            /// </summary>
            ExpTrainFerry,
            /// <summary>
            /// Донецк
            /// </summary>
            Donetsk,
            /// <summary>
            /// Измаил
            /// </summary>
            Izmail,
        }
        #endregion

        #region Classification
        /// <summary>
        /// Определяет класс станции
        /// </summary>
        public class StationClassification
        {
            /// <summary>
            /// The station being classified. The constructor stores it without checking, so a null
            /// station fails only when Class is first read.
            /// </summary>
            private Station Station;
            /// <summary>
            /// Cached result of Classify; it stays null until Class is first read successfully.
            /// </summary>
            private StationClass? _Class;

            public StationClassification(Station station)
            {
                Station = station;
            }

            /// <summary>
            /// Класс станции
            /// </summary>
            public StationClass Class
            {
                get
                {
                    // Classify runs only on the first read. If it throws, nothing is cached, and
                    // the next read classifies again.
                    if (!_Class.HasValue)
                        _Class = Classify();
                    return _Class.Value;
                }
            }

            /// <summary>
            /// Возвращает класс первого выполненного условия, помеченного атрибутом StationClass
            /// </summary>
            private StationClass Classify()
            {
                // Scans every instance property, public or not, and skips those without
                // StationClassAttribute. The first marked property whose getter returns true
                // decides the class, in the order GetProperties returns them, so that order
                // settles any case where two predicates are both true.
                foreach (var property in typeof(StationClassification).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var attrs = property.GetCustomAttributes(typeof(StationClassAttribute), false);
                    // The attribute count is tested first, so unmarked helpers such as IsExport
                    // are never invoked here. A marked property must return bool, because its
                    // value is cast to bool, and only the first StationClassAttribute on it is
                    // read.
                    if (attrs.Length != 0 && (bool)property.GetValue(this, new object[0]))
                        return (attrs[0] as StationClassAttribute).Class;
                }
                // No predicate matched. For example, a foreign station whose country is in neither
                // SmgsCountries nor CimCountries ends here. The message uses the station's ESR
                // code and name plus its administration's code and short name.
                throw new StationClassificationException(string.Format("Не визначено тип перевезення для cтанції {0} {1} ({2} {3})",
                    Station.EsrCode, Station.Name, Station.RailwayAdministration.Code, Station.RailwayAdministration.ShortName));
            }

            [StationClass(Class = StationClass.Ordinar)]
            private bool IsOrdinar
            {
                // TubeEsrs, PrydnistrovyaEsrs, ExpTrainFerryEsrs and the ReniPort code are not
                // excluded here. So, for example, a non-export UZ station in TubeEsrs whose
                // railway code is not "48" makes both this predicate and IsTube true.
                get { return OfUz && !IsExport && !IsReni && !IsBolgrad && !IsGage1435 && !IsExportGage1435 && !IsDonetsk && !IsIzmail; }
            }

            [StationClass(Class = StationClass.Exp)]
            private bool IsExp
            {
                // An export UZ station lands here only when no excluded export class claims it.
                // For example, IsExport true, IsPort false and an ESR in no list gives Exp, while
                // IsPort true makes IsExpPort true and excludes it. Bolgrad and Gage1435 are not
                // excluded, so an export station in either also makes this predicate true.
                get { return OfUz && IsExport && !IsExpPort && !IsPrydnistrovya && !IsTube && !IsReniPort && !IsReni && !IsExportGage1435 && !IsExpTrainFerry && !IsIzmail; }
            }

            [StationClass(Class = StationClass.ExpPort)]
            private bool IsExpPort
            {
                // Both nullable flags must be true. The ReniPort code and the Izmail codes are
                // carved out so that those stations do not also satisfy this predicate.
                get { return OfUz && IsExport && IsPort && !IsReniPort && !IsIzmail; }
            }

            [StationClass(Class = StationClass.Prydnistrovya)]
            private bool IsPrydnistrovya
            {
                get { return OfUz && PrydnistrovyaEsrs.Contains(Esr); }
            }

            [StationClass(Class = StationClass.Tube)]
            private bool IsTube
            {
                get { return OfUz && TubeEsrs.Contains(Esr); }
            }

            [StationClass(Class = StationClass.ReniPort)]
            private bool IsReniPort
            {
                // Matches one fixed ESR code. This predicate is excluded from IsExp and IsExpPort,
                // but not from IsOrdinar when the station is not an export one.
                get { return OfUz && Esr == "404908"; }
            }

            [StationClass(Class = StationClass.Reni)]
            private bool IsReni
            {
                get { return OfUz && ReniEsrs.Contains(Esr); }
            }

            [StationClass(Class = StationClass.Bolgrad)]
            private bool IsBolgrad
            {
                // Matches one fixed ESR code. IsOrdinar excludes it, but IsExp does not.
                get { return OfUz && Esr == "402404"; }
            }

            [StationClass(Class = StationClass.Gage1435)]
            private bool IsGage1435
            {
                get { return OfUz && Gage1435Esrs.Contains(Esr); }
            }

            [StationClass(Class = StationClass.ExportGage1435)]
            private bool IsExportGage1435
            {
                get { return OfUz && ExportGage1435Esrs.Contains(Esr); }
            }

            [StationClass(Class = StationClass.Cim)]
            private bool IsCim
            {
                // Takes a foreign station from a CimCountries country unless its country is in a
                // SmgsCim list. For example, country "100" is in CimCountries and also in
                // SmgsCimPlusCountries, so this is false and IsSmgsCimPlus takes the station.
                get { return !OfUz && OfCimCountry && !IsSmgsCimMinus && !IsSmgsCimPlus; }
            }

            [StationClass(Class = StationClass.Smgs)]
            private bool IsSmgs
            {
                // Takes a foreign station from a SmgsCountries country that no Cim or SmgsCim
                // class claims. For example, country "643" is in SmgsCountries but not in
                // CimCountries, so it ends here.
                get { return !OfUz && SmgsCountries.Contains(Country) && !IsCim && !IsSmgsCimMinus && !IsSmgsCimPlus; }
            }

            [StationClass(Class = StationClass.SmgsCimMinus)]
            private bool IsSmgsCimMinus
            {
                // Tests the country alone, without OfUz. The two SmgsCim lists share no code, so
                // at most one of this predicate and IsSmgsCimPlus holds.
                get { return SmgsCimMinusCountries.Contains(Country); }
            }

            [StationClass(Class = StationClass.SmgsCimPlus)]
            private bool IsSmgsCimPlus
            {
                get { return SmgsCimPlusCountries.Contains(Country); }
            }

            [StationClass(Class = StationClass.ExpTrainFerry)]
            private bool IsExpTrainFerry
            {
                get { return OfUz && ExpTrainFerryEsrs.Contains(Esr); }
            }

            [StationClass(Class = StationClass.Donetsk)]
            private bool IsDonetsk
            {
                // Matches a non-export UZ station on railway code "48". The null check makes a
                // station with no Railway give false instead of throwing.
                get { return OfUz && !IsExport && Station.Railway != null && Station.Railway.Code == "48"; }
            }

            [StationClass(Class = StationClass.Izmail)]
            private bool IsIzmail
            {
                get { return OfUz && IzmailEsrs.Contains(Esr); }
            }

            private bool IsExport
            {
                get
                {
                    // A missing export flag counts as not export.
                    if (Station.IsExportStation.HasValue)
                        return Station.IsExportStation.Value;
                    return false;
                }
            }

            private bool IsPort
            {
                get
                {
                    // A missing port flag counts as not a port, so IsExpPort needs IsPort to be
                    // explicitly true.
                    if (Station.IsPort.HasValue)
                        return Station.IsPort.Value;
                    return false;
                }
            }

            private string Esr
            {
                get { return Station.EsrCode; }
            }

            private bool OfUz
            {
                // Every marked predicate reads Station.RailwayAdministration, either here or
                // through Country, so it must be set for classification to run.
                get { return Station.RailwayAdministration.Code == "22"; }
            }

            private string Country
            {
                // This country code is compared as a string with the three-character codes in the
                // lists below, so leading zeros must match.
                get { return Station.RailwayAdministration.Country.Code; }
            }

            private bool OfSmgsCountry
            {
                get { return SmgsCountries.Contains(Country); }
            }

            private bool OfCimCountry
            {
                get { return CimCountries.Contains(Country); }
            }

            /// <summary>
            /// Station lists are matched with Enumerable.Contains, an exact string comparison, so
            /// ESR codes must match character for character. A station in none of these lists can
            /// still be classified by its export flag, port flag, railway or country.
            /// </summary>
            private static string[] ReniEsrs = new string[] { "402300", "402809", "402813", "404700", "404804" };
            private static string[] IzmailEsrs = new string[] { "405031", "405008", "403905", "404016", "404024", "404039", "404202", "404306", "404401", "404414", "404503", "403816", "403801", "403708", "406509", "403206", "403106" };
            private static string[] Gage1435Esrs = new string[] { "383006", "382501", "384102", "384206", "384302", "384403", "384812", "382408", "383203", "354003", "384704", "352101", "374204", "373502", "380008", "383107", "352309", "380101", "384808", "351306", "352205" };
            private static string[] ExportGage1435Esrs = new string[] { "384901", "373606", "373706", "373803", "380506", "380309", "380205", "380600", "380402", "351403", "351503", "383909", "383307", "380807", "382605", "368701", "381104" };
            private static string[] ExpTrainFerryEsrs = new string[] { "402601", "404005", "402207", "401806", "470204" };
            private static string[] PrydnistrovyaEsrs = new string[] { "415809", "415705", "418205" };
            private static string[] TubeEsrs = new string[] { "418506", "351700", "499407", "427806", "346702", "341107" };
            /// <summary>
            /// SmgsCimPlusCountries and SmgsCimMinusCountries are disjoint. Their seven codes are
            /// exactly the codes found in both SmgsCountries and CimCountries, so no foreign
            /// station satisfies both IsCim and IsSmgs.
            /// </summary>
            private static string[] SmgsCountries = new string[] { "031", "008", "112", "100", "348", "704", "268", "364", "398", "156", "408", "417", "428", "440", "498", "496", "616", "643", "762", "795", "860", "804", "233", "051", "004" };
            private static string[] CimCountries = new string[] { "008", "012", "276", "040", "056", "070", "100", "191", "208", "724", "246", "250", "826", "300", "348", "368", "364", "372", "380", "422", "438", "428", "440", "442", "807", "504", "492", "578", "528", "616", "620", "642", "688", "703", "705", "752", "756", "760", "203", "788", "792" };
            private static string[] SmgsCimPlusCountries = new string[] { "008", "100" };
            private static string[] SmgsCimMinusCountries = new string[] { "440", "428", "616", "348", "364" };
        }
        #endregion

        #region Fields
        /// <summary>
        /// Список стран СНГ
        /// </summary>
        private static string[] SngCountries = new string[]
            {
                "031", //Азербайджан
                "051", //Армения
                "112", //Белоруссия
                "268", //Грузия
                "398", //Казахстан
                "417", //Киргизия
                "428", //Латвия
                "440", //Литва
                "498", //Молдова
                "643", //Россия
                "762", //Таджикистан
                "795", //Туркмения
                "860", //Узбекистан
                "804", //Украина
                "233", //Эстония
            };
        #endregion


        #region Public methods
        /// <summary>
        /// Выбирает бланк для двух станций
        /// </summary>
        /// <param name="from">Станция отправления</param>
        /// <param name="to">Станция назначения</param>
        /// <returns></returns>
        public static BlankChooserResult Choose(Station from, Station to)
        {
            // Both stations are classified before the lookup, so an unclassifiable station raises
            // StationClassificationException here instead of giving a null result.
            var fclass = new StationClassification(from).Class;
            var sclass = new StationClassification(to).Class;
            // With empty filters, attributes are ignored and the property's own value is returned.
            // So an Impossible row that builds a BlankChooserResult still yields it.
            return Choose(fclass, sclass, new Type[0], new Type[0]);
        }

        /// <summary>
        /// Выбирает бланк с учетом возможности его обработки подсистемой АРМ
        /// </summary>
        /// <param name="from">Станция отправления</param>
        /// <param name="to">Станция назначения</param>
        /// <returns></returns>
        public static BlankChooserResult ChooseForDeparture(Station from, Station to)
        {
            var fclass = new StationClassification(from).Class;
            var sclass = new StationClassification(to).Class;
            // Only rows carrying ProcessibleByArm pass. For example, Cim and Cim map to CimToCim,
            // which has no attributes, so this returns null although Choose returns a Cim result.
            return Choose(fclass, sclass, new Type[] { typeof(ProcessibleByArmAttribute) }, new Type[0]);
        }

        /// <summary>
        /// Возвращает тип перевозки для текущей перевозки
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="country_from"></param>
        /// <param name="country_to"></param>
        /// <returns></returns>
        public static TransType ChooseTransType(Station from, Station to, Country country_from, Country country_to)
        {
            var from_station = new StationClassification(from);
            var to_station = new StationClassification(to);
            var result = Choose(from_station.Class, to_station.Class, new Type[0], new Type[0]);
            switch (result.Trans)
            {
                case Traffic.Transit: return TransType.Transit;
                case Traffic.Inner:
                    // An Inner pair becomes IntraStation when departure and destination share an
                    // ESR code; for example, the same Ordinar station on both ends.
                    if (from.EsrCode == to.EsrCode) return TransType.IntraStation;
                    else return TransType.Inner;
                case Traffic.Import:
                    // Import is tagged by the sending country and export by the receiving one.
                    // SngMember treats a null country as non-SNG, so a null country gives plain
                    // Import or Export.
                    if (!SngMember(country_from)) return TransType.Import;
                    else return TransType.SngImport;
                case Traffic.Export:
                    if (!SngMember(country_to)) return TransType.Export;
                    else return TransType.SngExport;
                // Reached for any Traffic value other than the four handled above.
                default: throw new ApplicationException("Could not determine trans_type");
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Является ли страна cтраной СНГ
        /// </summary>
        /// <param name="country">Страна</param>
        /// <returns>True - страна является страной СНГ</returns>
        private static bool SngMember(Country country)
        {
            // Страна не найдена
            if (country == null)
                return false;

            // The country code string must match an entry in SngCountries exactly.
            return SngCountries.Contains(country.Code);
        }

        /// <summary>
        /// Выбирает форму для двух станций 
        /// </summary>
        /// <param name="from_class">Класс станции отправления</param>
        /// <param name="to_class">Класс станции назначения</param>
        /// <param name="limit_to">Ограничения на выбор: только те перевозки, которые имеют ВСЕ указанные атрибуты</param>
        /// <param name="exclude">Ограничения на выбор: только те перевозки, которые не имеют НИ ОДНОГО указанного атрибута</param>
        /// <returns>Null - если бланк не найден, бланк - если найден</returns>
        public static BlankChooserResult Choose(StationClass from_class, StationClass to_class, Type[] limit_to, Type[] exclude)
        {
            // Builds the table property name from the enum names; for example, Reni and Bolgrad
            // give "ReniToBolgrad". For an integer outside StationClass, Enum.GetName returns
            // null, that part of the name is empty and the lookup below fails.
            var prop_name = string.Format("{0}To{1}",
                Enum.GetName(typeof(StationClass), from_class),
                Enum.GetName(typeof(StationClass), to_class));
            // Only static non-public properties are searched. A table row made public would not be
            // found and would raise NotImplementedException.
            var property = typeof(BlankChooser).GetProperty(prop_name,
                BindingFlags.Static | BindingFlags.NonPublic);
            if (property == null)
                throw new NotImplementedException();

            // Проверить на ограничения
            foreach (Type type in limit_to)
                if (!HasAttribute(property, type))
                    return null; // Тип перевезения не подходит к ограничениям

            // The limit_to loop above requires every listed attribute, and this loop rejects the
            // row if any listed attribute is present. Both run before the getter, so a null return
            // can mean either a filtered row or a row whose value is null.
            foreach (Type type in exclude)
                if (HasAttribute(property, type))
                    return null; // Тип перевезения не должен следовать ограничениям

            // A static property needs no target, hence null. The empty array supplies no index
            // arguments.
            var result = property.GetValue(null, new object[0]) as BlankChooserResult;
            return result;
        }

        /// <summary>
        /// Возвращает true если у данного вида перевозки есть указанный атрибут
        /// </summary>
        /// <param name="property">Вид перевозки (реально - свойство класса BlankChooser)</param>
        /// <param name="attr">Атрибут, одно из ограничений</param>
        /// <returns></returns>
        private static bool HasAttribute(PropertyInfo property, Type attr)
        {
            // Inherited attributes are included. The count must be exactly one, so a row carrying
            // two instances of the attribute counts as lacking it.
            var attrs = property.GetCustomAttributes(attr, true);
            if (attrs == null) return false;
            return attrs.Length == 1;
        }
        #endregion
    }
}
