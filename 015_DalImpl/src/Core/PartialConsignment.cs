/*
 * Builds a compact summary of a railway consignment for lists and filtering. The constructor
 * copies selected fields from a full consignment and derives the wagon count, the total cargo
 * weight, the first ETSNG code, a loading description and an agent label. Narrow does the copying
 * and calls the private helpers. Every value ends up in an ordinary settable property, so the
 * parameterless constructor simply leaves them all unset.
 */
using System;
using System.Collections.Generic;
using LordaLia.WebOffice.Dom.Nsi;
using System.Runtime.Serialization;
using System.Linq;

namespace LordaLia.WebOffice.Dom.Core
{
  /// <summary>
  /// Содержит набор основных атрибутов документа (ЖД-накладной).
  /// </summary>
  [DataContract]
  public class PartialConsignment
  {
    #region ctors
    /// <summary>
    /// Chains to the other constructor with null, so Narrow is skipped and every property keeps its
    /// default.
    /// </summary>
    public PartialConsignment() : this(null) { }

    /// <summary>
    /// Создает облегченную ЖД-накладную с основными параметрами.
    /// </summary>
    /// <param name="consignment">Накладная, из которой берутся параметры.</param>
    public PartialConsignment(Consignment consignment)
    {
      // A null consignment gives an empty summary instead of an exception.
      if (consignment != null)
        Narrow(consignment, this);
    }
    #endregion

    #region Impl

    private static void Narrow(Consignment source, PartialConsignment target)
    {
      // Reference-typed values such as stations, clients and payers are assigned, not cloned, so
      // the summary shares those objects with the source consignment.
      target.Name                  = source.DocumentName;
      target.CreatedDate           = source.CreatedDate;
      target.RegistrationDate      = source.RegistrationDate;
      target.DocumentNumber        = source.DocumentNumber;
      target.PlanNumber            = source.PlanNumber;
      target.PlanLoadDate          = source.PlanLoadDate;
      target.CargoAcceptDate       = source.CargoAcceptDate;
      target.UncrediationDate      = source.UncrediationDate;
      target.StartStation          = source.StartStation;
      target.EndStation            = source.EndStation;
      target.Sender                = source.Sender;
      target.Recipient             = source.Recipient;
      // Takes only the code of the consignee's recipient; it is null when either the consignee or
      // its recipient is missing.
      target.ArrivalRecipient      = source.Consignee != null && source.Consignee.Recipient != null ? source.Consignee.Recipient .Code: null;
      // Without a loading structure, WagonCount, TotalWeight, LSKindInfo and LSInfo stay null;
      // calcTotalWeight relies on this check because it does not test its argument for null.
      if (source.LoadingStructure != null)
      {
        // A missing wagon list counts as 0 wagons, not as null.
        target.WagonCount          = source.LoadingStructure.Wagons != null ? source.LoadingStructure.Wagons.Count : 0;
        target.TotalWeight         = calcTotalWeight(source.LoadingStructure);
        target.LSKindInfo          = source.LoadingStructure.LSKindInfo;
        target.LSInfo              = ComposeLSInfo(source.LoadingStructure.Wagons, source.LoadingStructure.Containers);
      }
      target.BlankInfo             = source.BlankInfo;
      target.RealDeliverDateTime   = source.RealDeliverDateTime;
      target.ExpediterCode         = source.ExpediterCode;
      target.DeparturePayerClient  = source.DeparturePayerClient;
      // The arrival payer comes from the consignee and is null when there is none.
      target.ArrivalPayer          = source.Consignee != null ? source.Consignee.Payer : null;
      target.DeparturePaymentMoney = source.DeparturePaymentMoney;
      
      // Without payment info, TariffKindPaymentInfo stays null.
      if (source.PayInfo  != null) {
        target.TariffKindPaymentInfo = source.PayInfo.TariffKindPaymentInfo;
      } 

      target.Distance              = source.Distance;
      target.DeliverDateTime       = source.DeliverDateTime;
      // Called outside the loading-structure check because GetEtsngInfo returns null itself for a
      // missing structure.
      target.EtsngInfo             = GetEtsngInfo(source.LoadingStructure);
      // Joins position and name with one space: position "Head" and name "N" give "Head N"; an
      // empty position gives just "N"; if both are null, the result is the empty string.
      target.User                  = (string.IsNullOrEmpty(source.SendersAgentPosition) ? string.Empty : source.SendersAgentPosition + " ") + source.SendersAgentName;
      
    }
    
    /// <summary>
    /// Returns the ETSNG code of the first cargo, trying the first wagon, then the first container,
    /// then the cargos listed directly on the structure. Only element 0 of each list is examined,
    /// so if the first wagon's first cargo has no code, the containers are tried next rather than
    /// the second wagon.
    /// </summary>
    private static EtsngInfo GetEtsngInfo(LoadingStructure loadingStructure)
    {
      if (loadingStructure == null) {
        return null;
      }
      //Если нагрузка повагонная
      if (loadingStructure.Wagons != null && loadingStructure.Wagons.Count > 0 && loadingStructure.Wagons[0].Cargos != null
        && loadingStructure.Wagons[0].Cargos.Count > 0 && loadingStructure.Wagons[0].Cargos[0].EtsngInfo != null)
      {
        return loadingStructure.Wagons[0].Cargos[0].EtsngInfo;
      }
      //Если нагрузка контейнерная
      if (loadingStructure.Containers != null && loadingStructure.Containers.Count > 0 && loadingStructure.Containers[0].Cargos != null
        && loadingStructure.Containers[0].Cargos.Count > 0 && loadingStructure.Containers[0].Cargos[0].EtsngInfo != null)
      {
        return loadingStructure.Containers[0].Cargos[0].EtsngInfo;
      }
      //Если грузы указаны непосредственно в нагрузке
      if (loadingStructure.Cargos != null && loadingStructure.Cargos.Count > 0 && loadingStructure.Cargos[0] != null && loadingStructure.Cargos[0].EtsngInfo != null)
      {
        return loadingStructure.Cargos[0].EtsngInfo;
      }
      return null;
    }
    /// <summary>
    /// Adds up the Weight of every cargo in all wagons, all containers and the direct cargo list.
    /// The addition is lifted nullable arithmetic, so a single cargo with a null weight turns the
    /// total into null and it stays null: 20000 and 30000 give 50000, but 20000, null and 30000
    /// give null.
    /// </summary>
    private static uint? calcTotalWeight(LoadingStructure loadingStructure)
    {
      // Starts at 0 rather than null, so a structure with no cargo lists reports a weight of 0.
      uint? totalWeight = 0;
      if (loadingStructure.Wagons != null) {
        foreach (Wagon wagon in loadingStructure.Wagons) {
          if (wagon.Cargos != null) {
            foreach (Cargo cargo in wagon.Cargos) {
              totalWeight = totalWeight + cargo.Weight;
            }
          }
        }
      }
      if (loadingStructure.Containers != null) {
        foreach (Container container in loadingStructure.Containers) {
          if (container.Cargos != null) {
            foreach (Cargo cargo in container.Cargos) {
              totalWeight = totalWeight + cargo.Weight;
            }
          }
        }
      }
      if (loadingStructure.Cargos != null) {
        foreach (Cargo cargo in loadingStructure.Cargos) {
          totalWeight = totalWeight + cargo.Weight;
        }
      }

      return totalWeight;
    }

    /// <summary>
    /// Chooses wagons when containers are null, or when containers are empty and wagons are not;
    /// otherwise containers are used whenever they are non-null. Traced: both lists null gives "";
    /// wagons [] with containers null gives "0 вагонів"; both empty gives "0 контейнерів"; one
    /// wagon and one container describes the container.
    /// </summary>
    private static string ComposeLSInfo(List<Wagon> wagons, List<Container> containers)
    {
      if ( wagons != null ) {
        if ( containers == null || ((containers.Count == 0) && (wagons.Count > 0)))
          return Compose<Wagon>(wagons, x => x.Number, "вагон", "вагони", "вагонів");
      }
      if (containers != null)
        return Compose(containers, x => x.Number, "контейнер", "контейнери", "контейнерів");
      return "";
    }
    /// <summary>
    /// A single item is shown by its number, e.g. "вагон №12345678"; any other count, including 0,
    /// is shown as the count plus the declined noun, e.g. "3 вагони".
    /// </summary>
    private static string Compose<T>(IList<T> objects, Func<T, string> get_number, string nominative, string genitive_singular, string genitive_plural)
    {
      if (objects.Count == 1)
      {
        return string.Format("{1} №{0}", get_number(objects[0]), nominative);
      }
      return string.Format("{0} {1}", objects.Count, Compose(objects.Count, nominative, genitive_singular, genitive_plural));
    }
    /// <summary>
    /// Chooses the noun form from the count: a remainder of 11 to 14 modulo 100 forces the genitive
    /// plural, otherwise the last digit decides: 1 gives the nominative, 2 to 4 the genitive
    /// singular, and anything else the genitive plural. Examples: 21 gives "вагон", 23 "вагони",
    /// 112 "вагонів", 0 "вагонів".
    /// </summary>
    private static string Compose(int count, string nominative, string genitive_singular, string genitive_plural)
    {
      int tens = count % 100;
      if (tens == 11 || tens == 12 || tens == 13 || tens == 14)
      {
        return genitive_plural;
      }
      count %= 10;
      switch (count)
      {
        case 1:
          return nominative;
        case 2:
        case 3:
        case 4:
          return genitive_singular;
        default:
          return genitive_plural;
      }
    }
    #endregion

    #region props
    #region Поля-значения
    /// <summary>
    /// Backing fields for the properties with explicit accessors; those accessors only read and
    /// write the field, so they behave like the auto-properties beside them.
    /// </summary>
    private string _Name;
    private string _DocumentNumber;
    private string _PlanNumber;
    private Station _StartStation;
    private Station _EndStation;
    private ClientInfo _Sender;
    private ClientInfo _Recipient;
    private int? _WagonCount;
    private uint? _TotalWeight;
    private BlankInfo _BlankInfo;
    private LSKindInfo _LSKindInfo;
    private string _LSInfo;
    private string _ExpediterCode;
    #endregion

    #region Поля с копированием
    /// <summary>
    /// Documents name
    /// </summary>
    [DataMember]
    public string Name {
        get { return _Name; }
        set { _Name = value; }
    }

    /// <summary>
    /// Номер документа
    /// </summary>
    [DataMember]
    public string DocumentNumber {
        get { return _DocumentNumber; }
        set { _DocumentNumber = value; }
    }

    /// <summary>
    /// Номер плана нагрузки
    /// </summary>
    [DataMember]
    public string PlanNumber
    {
        get { return _PlanNumber; }
        set { _PlanNumber = value; }
    }

    /// <summary>
    /// <para>Дата создания документа</para>
    /// </summary>
    [DataMember]
    public string CreatedDate { get; set; }

    /// <summary>
    /// Плановая дата погрузки
    /// </summary>
    [DataMember]
    public string PlanLoadDate { get; set; }

    /// <summary>
    /// Дата регистрации
    /// </summary>
    [DataMember]
    public string RegistrationDate { get; set; }

    /// <summary>
    /// Дата принятия груза
    /// </summary>
    [DataMember]
    public string CargoAcceptDate { get; set; }

    /// <summary>
    /// Дата разгрузки
    /// </summary>
    [DataMember]
    public string UncrediationDate { get; set; }

    /// <summary>
    /// Фактическая дата доставки
    /// </summary>
    [DataMember]
    public string RealDeliverDateTime
    {
        get;
        set;
    }

    /// <summary>
    /// Дата доставки
    /// </summary>
    [DataMember]
    public string DeliverDateTime { get; set; }

    [DataMember]
    public Station StartStation { get { return _StartStation; } set { _StartStation = value; } }

    [DataMember]
    public Station EndStation { get { return _EndStation; } set { _EndStation = value; } }
    #endregion

    #region Поля с вычислением
    /// <summary>
    /// Filled by Narrow with the consignment's sender object itself.
    /// </summary>
    [DataMember]
    public ClientInfo Sender { get { return _Sender; } set { _Sender = value; } }

    [DataMember]
    public ClientInfo Recipient { get { return _Recipient; } set { _Recipient = value; } }

    /// <summary>
    /// Код получателя по прибытии.
    /// </summary>
    [DataMember]
    public string ArrivalRecipient
    {
        get;
        set;
    }

    /// <summary>
    /// Количество вагонов
    /// </summary>
    [DataMember]
    public int? WagonCount { get { return _WagonCount; } set { _WagonCount = value; } }

    /// <summary>
    /// Масса груза, кг
    /// </summary>
    [DataMember]
    public uint? TotalWeight { get { return _TotalWeight; } set { _TotalWeight = value; } }

    /// <summary>
    /// Бланк
    /// </summary>
    [DataMember]
    public BlankInfo BlankInfo { get { return _BlankInfo; } set { _BlankInfo = value; } }

    /// <summary>
    /// Тип нагрузки
    /// </summary>
    [DataMember]
    public LSKindInfo LSKindInfo { get { return _LSKindInfo; } set { _LSKindInfo = value; } }

    /// <summary>
    /// Информация о погрузке
    /// </summary>
    [DataMember]
    public string LSInfo { get { return _LSInfo; } set { _LSInfo = value; } }

    /// <summary>
    /// Код экспедитора
    /// </summary>
    [DataMember]
    public string ExpediterCode { get { return _ExpediterCode; } set { _ExpediterCode = value; } }

    /// <summary>
    /// Плательщик по отправлению
    /// </summary>
    [DataMember]
    public Payer DeparturePayerClient
    {
        get;
        set;
    }

    /// <summary>
    /// Плательщик по прибытии
    /// </summary>
    [DataMember]
    public Payer ArrivalPayer
    {
        get;
        set; 
    }

    /// <summary>
    /// Code of the tariff set.
    /// </summary>
    [DataMember]
    public TariffKindPaymentInfo TariffKindPaymentInfo { get; set; }

    /// <summary>
    /// Сумма оплаты по отправлению.
    /// </summary>
    [DataMember]
    public decimal? DeparturePaymentMoney
    {
        get;
        set;
    }

    /// <summary>
    /// Расстояние перевозки, км.
    /// </summary>
    [DataMember]
    public decimal? Distance
    {
        get;
        set;
    }

    /// <summary>
    /// The first cargo's ETSNG code as found by GetEtsngInfo, or null.
    /// </summary>
    [DataMember]
    public EtsngInfo EtsngInfo { get; set; }
    
    /// <summary>
    /// ФИО агента создателя/отправителя документа
    /// </summary>
    [DataMember]
    public string User { get; set; }
    #endregion
    #endregion
  }
}
