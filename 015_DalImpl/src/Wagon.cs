using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Validation = LordaLia.Validation;

using LordaLia.WebOffice.Dom.Nsi;

namespace LordaLia.WebOffice.Dom
{
    /// <summary>
    /// Информационный объект "Вагон"
    /// </summary>
    [DataContract]
    [Serializable]
    public class Wagon
    {
        #region Идентификация

        /// <summary>
        /// Номер вагона
        /// </summary>
        [DataMember]
        [Validation.RegexValidator("^(\\d{8}|\\d{12})$", System.Diagnostics.TraceEventType.Error, "Невірний формат номера вагона.")]
        [Validation.MaxLenValidator(15)]
        public string Number { get; set; }

        #endregion

        #region ПрВО

        /// <summary>
        /// Количество проводников
        /// </summary>
        [DataMember]
        [Validation.UIntValidator(3)]
        public uint? ConductorsCount { get; set; }

        /// <summary>
        /// Техническая норма
        /// </summary>
        [DataMember]
        [Validation.FloatValidator(6, 1)]
        public decimal? TechnicalNorm { get; set; }

        /// <summary>
        /// Количество осей
        /// </summary>
        [DataMember]
        [Validation.UIntValidator(3)]
        public uint? AxesCount { get; set; }

        /// <summary>
        /// Код КРС
        /// </summary>
        [DataMember]
        public string KRSCode { get; set; }

        /// <summary>
        /// Тип цистерны
        /// </summary>
        [DataMember]
        [Validation.MaxLenValidator(4)]
        public string TankKindName { get; set; }

        /// <summary>
        /// Порядковый номер рефсекции
        /// </summary>
        [DataMember]
        [Validation.RegexValidator("^\\d{5,6}$", System.Diagnostics.TraceEventType.Warning, "№ рефсекції не відповідає формату NNNNN чи NNNNNN")]
        [Validation.MaxLenValidator(10)]
        public string RefrigeratorSectionNumber { get; set; }

        /// <summary>
        /// Масса тары вагона
        /// </summary>
        [DataMember]
        [Validation.UIntValidator(6)]
        public uint? RailwayEmptyWeight { get; set; }

        /// <summary>
        /// Длина рамы вагона
        /// </summary>
        [DataMember]
        [Validation.FloatValidator(7, 3)]
        public decimal? FrameLength { get; set; }

        /// <summary>
        /// Дополнительные сведения
        /// </summary>
        [DataMember]
        public string RailwayNotesText { get; set; }

        /// <summary>
        /// Масса неснимаемых частей
        /// </summary>
        [DataMember]
        [Validation.UIntValidator(10)]
        public uint? UnremovableEquipmentWeight { get; set; }

        /// <summary>
        /// Превышение интервала сверх нормативного срока
        /// </summary>
        [DataMember]
        public string Overage { get; set; }

        /// <summary>
        /// Превышение интервала СКВ сверх нормативного срока
        /// </summary>
        [DataMember]
        public string EquipmentOverage { get; set; }

        /// <summary>
        /// Информация о коде и наименовании груза по ЕТСНГ отцепленного вагона для выгрузки
        /// </summary>
        [DataMember]
        public EtsngInfo UnloadEtsngInfo { get; set; }

        /// <summary>
        /// Информация о коде и наименовании груза по ГНГ отцепленного вагона для выгрузки
        /// </summary>
        [DataMember]
        public GngInfo UnloadGngInfo { get; set; }

        /// <summary>
        /// Информация о коде и наименовании ТН ВЭД груза отцепленного вагона для выгрузки
        /// </summary>
        [DataMember]
        public NhmInfo UnloadNhmInfo { get; set; }

        /// <summary>
        /// Сведения о виде локомотива
        /// </summary>
        [DataMember]
        public LocomotiveKindInfo LocomotiveKindInfo { get; set; }

        /// <summary>
        /// Сведения о виде подачи вместо
        /// </summary>
        [DataMember]
        public SubmittedInsteadKindInfo SubmittedInsteadKindInfo { get; set; }

        /// <summary>
        /// Сведения о виде использования
        /// </summary>
        [DataMember]
        public UseAsKindInfo UseAsKindInfo { get; set; }

        /// <summary>
        /// Железнодорожные сведения, необходимые для перевозки
        /// </summary>
        [DataMember]
        public RollingStock RollingStock { get; set; }

        /// <summary>
        /// Список номеров контрольно-пломбировочных устройств
        /// </summary>
        [DataMember]
        public List<Seal> SealCollection { get; set; }

        /// <summary>
        /// Принадлежность вагона в ЕОПП
        /// </summary>
        [DataMember]
        public string EOrderWagonProperty { get; set; }

        /// <summary>
        /// Код предприятия получателя в ЕОПП
        /// </summary>
        [DataMember]
        public string EOrderHolderEdrpou { get; set; }

        /// <summary>
        /// Название предприятия получателя в ЕОПП
        /// </summary>
        [DataMember]
        public string EOrderHolderName { get; set; }

        /// <summary>
        /// ЕГРПОУ компании-владельца.
        /// </summary>
        [DataMember]
        public string OwnerCompanyEdrpou { get; set; }

        /// <summary>
        /// Код компании-владельца.
        /// </summary>
        [DataMember]
        public string OwnerCompanyCode { get; set; }

        /// <summary>
        /// Имя компании-владельца.
        /// </summary>
        [DataMember]
        public string OwnerCompanyName { get; set; }

        /// <summary>
        /// Имя компании-эксплуатанта.
        /// </summary>
        [DataMember]
        public string OperatorCompanyName { get; set; }

        /// <summary>
        /// Имя компании-арендатора.
        /// </summary>
        [DataMember]
        public string RenterCompanyName { get; set; }

        /// <summary>
        /// Список кодов спецоборудования
        /// </summary>
        [DataMember]
        public List<Equipment> EquipmentCollection { get; set; }

        /// <summary>
        /// Железнодорожная администрация
        /// </summary>
        [DataMember]
        public RailwayAdministration RailwayAdministration { get; set; }

        /// <summary>
        /// Сведения СМГС
        /// </summary>
        [DataMember]
        public RailwaySmgs RailwaySmgs { get; set; }

        /// <summary>
        /// Порядковый номер вагона в документе
        /// </summary>
        [DataMember]
        [Validation.UIntValidator()]
        public uint? InDocumentNumber { get; set; }

        /// <summary>
        /// Указатель принадлежности к неисправному парку.
        /// </summary>
        [DataMember]
        public bool? IsMalfunctionPark { get; set; }

        /// <summary>
        /// Указатель недостоверности номера вагона.
        /// </summary>
        [DataMember]
        public bool? IsNumberNonReliable { get; set; }

        /// <summary>
        /// Признак того, что вагон был изменен.
        /// </summary>
        [DataMember]
        public bool? WasChanged { get; set; }

        /// <summary>
        /// Масса снимаемых частей вагона
        /// </summary>
        [DataMember]
        [Validation.UIntValidator()]
        public uint? RemovableEquipmentWeigth { get; set; }

        /// <summary>
        /// Масса роликовых букс
        /// </summary>
        [DataMember]
        [Validation.UIntValidator()]
        public uint? RollersWeigth { get; set; }

        /// <summary>
        /// Платежи по вагону отправки
        /// </summary>
        [DataMember]
        public List<Payment> DeparturePayments { get; set; }

        /// <summary>
        /// Платежи по вагону прибытия
        /// </summary>
        [DataMember]
        public List<Payment> ArrivalPayments { get; set; }

        /// <summary>
        /// Тариф по вагону
        /// </summary>
        [DataMember]
        [Validation.FloatValidator()]
        public decimal? Tariff { get; set; }

        /// <summary>
        /// Грузы вагона
        /// </summary>
        [DataMember]
        public List<Cargo> Cargos { get; set; }

        /// <summary>
        /// признак удаления вагона из задания, "true" - значит вагон удален
        /// </summary>
        [DataMember]
        public bool? IsRemoved { get; set; }

        /// <summary>
        /// Коммерческий акт, номер коммерческого акта
        /// </summary>
        [DataMember]
        public string ActNumber { get; set; }

        /// <summary>
        /// Коммерческий акт, дата коммерческого акта
        /// </summary>
        [DataMember]
        public string ActDate { get; set; }

        /// <summary>
        /// Коммерческий акт, код причины
        /// </summary>
        [DataMember]
        public string ActReason { get; set; }

        /// <summary>
        /// Номер документа последующей транспортировки
        /// </summary>
        [DataMember]
        public string NextDocumentNum { get; set; }

        /// <summary>
        /// Серия документа последующей транспортировки
        /// </summary>
        [DataMember]
        public string NextDocumentSer { get; set; }

        /// <summary>
        /// Дата отцепки вагона
        /// </summary>
        [DataMember]
        public string CutDate { get; set; }

        /// <summary>
        /// Признак того, что по вагону производится или выполнена двойная операция
        /// (разгрузка и погрузка одновременно)
        /// </summary>
        [DataMember]
        public bool? DoubleOper { get; set; }

        /// <summary>
        /// Признак того, что по вагону выполняется комбинированная операция,
        /// состоящая из выгрузки и последующей погрузки.
        /// </summary>
        [DataMember]
        public bool? UnloadAndNextLoadSign { get; set; }

        /// <summary>
        /// Тип двойной операции
        /// null - нет операции.
        /// 1 - Признак того, что по вагону производится или выполнена двойная операция
        /// (разгрузка и погрузка одновременно)
        /// 2 - Признак того, что по вагону выполняется комбинированная операция, 
        /// состоящая из выгрузки и последующей погрузки.
        /// </summary>
        [DataMember]
        public string DoubleOperType
        {
            // Derived from DoubleOper and UnloadAndNextLoadSign; it holds no state of its own.
            // DoubleOper wins: if both flags are true the result is "1". Example: DoubleOper false
            // and UnloadAndNextLoadSign true give "2".
            get
            {
                // The null test must come first, because casting a null bool? to bool throws
                // InvalidOperationException.
                if (this.DoubleOper != null)
                    if ((bool)this.DoubleOper == true)
                        return "1";

                // Reached only when DoubleOper is null or false.
                if (this.UnloadAndNextLoadSign != null)
                    if ((bool)this.UnloadAndNextLoadSign == true)
                        return "2";
                // Null whenever neither flag is true, including both being false.
                return null;
            }
            // Always writes both flags, so exactly one is true after "1" or "2" and the getter
            // returns the same code. Because this is also a data member, a deserializer that sets
            // it before or after the two flags decides which values remain.
            set
            {
                // Exact, case-sensitive comparison; " 1" or "01" does not count as "1".
                if (value == "1")
                {
                    // The other flag is set to false rather than null, so the pair always reads
                    // back as "1".
                    this.DoubleOper = true;
                    this.UnloadAndNextLoadSign = false;
                }
                else if (value == "2")
                {
                    // DoubleOper must be false here, or the getter would return "1" instead of
                    // "2".
                    this.DoubleOper = false;
                    this.UnloadAndNextLoadSign = true;
                }
                else
                {
                    // Any other value, including null, empty or "3", clears both flags, so reading
                    // back gives null and the unknown code is not kept.
                    this.DoubleOper = null;
                    this.UnloadAndNextLoadSign = null;
                }
            }
        }

        /// <summary>
        /// Номер ОПУС.
        /// </summary>
        [DataMember]
        public string OpusNum { get; set; }

        /// <summary>
        /// Информация о станции отцепления вагона.
        /// </summary>
        [DataMember]
        public Station DetachmentStation { get; set; }

        /// <summary>
        /// Произведенная проверка и выявленные неисправности в вагоне/контейнере.
        /// </summary>
        [DataMember]
        public string InspectionInfo { get; set; }

        /// <summary>
        /// Межоперационный простой вагона.
        /// </summary>
        [DataMember]
        public string ClearingSpan { get; set; }

        /// <summary>
        /// Дата и время прибытия по предыдущей накладной.
        /// </summary>
        [DataMember]
        public string PrevInvoiceArrivalTime { get; set; }

        /// <summary>
        /// Продвижка вагона.
        /// </summary>
        [DataMember]
        public PromotedBy? PromotedBy { get; set; }

        /// <summary>
        /// Техническое состояние цистерны
        /// </summary>
        [DataMember]
        public TankStateInfo TankState { get; set; }

        /// <summary>
        /// Остаточное давление в цистерне
        /// </summary>
        [DataMember]
        [Validation.FloatValidator(1, 2)]
        public decimal? TankResidualPressure { get; set; }
        /// <summary>
        /// Дата слива.
        /// </summary>
        [DataMember]
        public string TankReleaseDate { get; set; }

        /// <summary>
        /// Информация о переадресовке вагона.
        /// </summary>
        [DataMember]
        public Reload Reload { get; set; }

        /// <summary>
        /// Документ последующей перевозки
        /// </summary>
        [DataMember]
        public ForwardDoc ForwardDoc { get; set; }

        /// <summary>
        /// КТП, порядковый номер акцизной накладной (первая составляющая номера)
        /// </summary>
        [DataMember]
        [Validation.RegexValidator("^[1-9]\\d{0,9}$", System.Diagnostics.TraceEventType.Error, "Порядковий номер акцизної накладної (перша складова номеру) не повинен перевищувати 10 знаків, складатися лише з цифр та не повинен містити нулів на початку.")]
        public string ExciseNumber { get; set; }

        /// <summary>
        /// КТП, ЕГРПОУ юридического лица - плательщика акциза (вторая составляющая номера)
        /// </summary>
        [DataMember]
        [Validation.RegexValidator("^\\d{1,8}$", System.Diagnostics.TraceEventType.Error, "Друга складова номеру акцизної накладної не повинна перевищувати 8 знаків та повинна містити лише цифри.")]
        public string ExciseEdrpou { get; set; }

        /// <summary>
        /// КТП, дата акцизной накладной
        /// </summary>
        [DataMember]
        public string ExciseDate { get; set; }

        /// <summary>
        /// Номер еОПП
        /// </summary>
        [DataMember]
        public string EOrderLoadNumber { get; set; }


        #endregion
    }
}
