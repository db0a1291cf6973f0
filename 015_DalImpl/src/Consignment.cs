/*
 * Holds one rail consignment document as a serializable data contract, along with the small types
 * it carries: order-load references, wagon-owner counts, a warrant and a cashier. Most members are
 * plain auto-properties whose limits come from attributes in LordaLia.Validation. Only a few
 * members compute anything. The two cashier properties merge a newer Cashier with an older
 * OldCashier shape. Four station and plan properties forward into a lazily created Route,
 * UZEntryDateTime searches Joints, and ParseDateString turns the text dates kept here into
 * DateTime values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Nsi;

namespace LordaLia.WebOffice.Dom
{
    /// <summary>
    /// The class-level MemberValidationMessage attaches a Warning-level message to the nested
    /// Recipient.Address path, so a missing recipient address is reported at that level rather than
    /// as an error.
    /// </summary>
    [Serializable]
    [DataContract]
    [MemberValidationMessage("Recipient.Address", System.Diagnostics.TraceEventType.Warning, "Не зазначена адреса одержувача.")]
    public class Consignment
    {
        [DataMember]
        [MaxLenValidator(30)]
        public string CargoAnchoredAccorgingToParagraph { get; set; }

        [DataMember]
        [MaxLenValidator(30)]
        public string CargoAnchoredAccorgingToChapter { get; set; }

        [DataMember]
        public Gu3ReportKindInfo Gu3ReportKindInfo { get; set; }

        [DataMember]
        public TransportationKindInfo TransportationKindInfo { get; set; }

        /// <summary>
        /// The sending side is typed as SenderStationWorkKindInfo, while ArrivalStationWorkKindInfo
        /// further down uses the plain StationWorkKindInfo type. The two are not interchangeable.
        /// This one is required through NotNullValidator.
        /// </summary>
        [DataMember]
        [NotNullValidator("Не обрано вид роботи станції.")]
        public SenderStationWorkKindInfo StationWorkKindInfo { get; set; }

        [DataMember]
        public DU82 DU82 { get; set; }

        [DataMember]
        public SpeedKindInfo SpeedKindInfo { get; set; }

        [DataMember]
        [MaxLenValidator(35)]
        public string SenderTrackNumber { get; set; }

        [DataMember]
        public LocomotiveKindInfo LocomotiveKindInfo { get; set; }

        /// <summary>
        /// The route number is kept as text but checked with UIntValidator, so a value that is
        /// present must pass that validator's unsigned-integer rule even though the property type
        /// is string.
        /// </summary>
        [DataMember]
        [UIntValidator(6)]
        public string RouteNumber { get; set; }

        [DataMember]
        public RouteInfo RouteInfo { get; set; }      

        [DataMember]
        public Station RouteDispersStation { get; set; }

        [DataMember]
        public Terminal TerminalInfo { get; set; }

        [DataMember]
        public string TerminalOperType { get; set; }

        [DataMember]
        public string TerminalContractNumber { get; set; }

        [DataMember]
        public string TerminalContractDate { get; set; }

        [DataMember]
        public IntermodalTrain IntermodalTrain { get; set; }

        [DataMember]
        public string IntermodalTrainDate { get; set; }

        [DataMember]
        public Station FinalStation { get; set; }

        [DataMember]
        public string FinalRecipientName { get; set; }

        [DataMember]
        public string FinalRecipientAddress { get; set; }

        [DataMember]
        [MaxLenValidator(30)]
        public string ImporterExporterContractNumber { get; set; }

        [DataMember]
        [MaxLenValidator(11)]
        public string RailwayContractNumber { get; set; }

        [DataMember]
        public string FrdNum { get; set; }

        [DataMember]
        public string FrdArrivalDate { get; set; }

        [DataMember]
        [MaxLenValidator(6)]
        public string RouteTrainNum { get; set; }

        /// <summary>
        /// Номер договора клиента
        /// </summary>
        [DataMember]
        public string ClientContractNumber { get; set; }

        /// <summary>
        /// Номер документа
        /// </summary>
        [DataMember]
        [MaxLenValidator(10)]
        public string DocumentNumber { get; set; }

        /// <summary>
        /// Наименование документа
        /// </summary>
        [DataMember]
        [MaxLenValidator(250)]
        public string DocumentName { get; set; }

        [DataMember]
        [MaxLenValidator(4)]
        public string SenderParkNumber { get; set; }

        [DataMember]
        [UIntValidator(10)]
        public string PlanNumber { get; set; }

        [DataMember]
        public string DispatchNumber { get; set; }

        [DataMember]
        public LoadSignKindInfo LoadSignKindInfo { get; set; }

        /// <summary>
        /// These four holders are not DataMembers, so they never travel in the contract on their
        /// own. Only DepartureCashier and ArrivalCashier below are serialized, and those two read
        /// from and write back into these holders.
        /// </summary>
        public Cashier NewDepartureCashier { get; set; }
        public Cashier NewArrivalCashier { get; set; }
        public OldCashier OldDepartureCashier { get; set; }
        public OldCashier OldArrivalCashier { get; set; }

        /// <summary>
        /// The getter prefers the new-format cashier and falls back to a name built from the old
        /// format. The setter always clears the old-format holder, so after any assignment the
        /// getter returns exactly what was assigned.
        /// </summary>
        [DataMember]
        public Cashier DepartureCashier
        {
            get
            {
                // The new-format value wins even when an old-format value is also present. Both
                // can be set directly through the public holder properties.
                if (this.NewDepartureCashier != null)
                {
                    return this.NewDepartureCashier;
                }
                else if (OldDepartureCashier != null)
                {
                    // A fresh Cashier is built on every read, carrying only Name and leaving KeyId
                    // null. Changes made to the returned object are therefore not kept. The format
                    // puts the last name first: FirstName "F", MiddleName "M" and LastName "L"
                    // give "L F M". A null part formats as empty, so a missing middle name yields
                    // "L F " with a trailing space.
                    return new Cashier()
                    {
                        Name = string.Format("{2} {0} {1}",
                            OldDepartureCashier.FirstName,
                            OldDepartureCashier.MiddleName,
                            OldDepartureCashier.LastName)
                    };
                }
                else return null;
            }
            set
            {
                // A non-null cashier is rejected only when both KeyId and Name are null, so a
                // cashier with just a name is accepted. Assigning null is allowed and clears both
                // holders, making the getter return null.
                if ((value != null) && (value.KeyId == null) && (value.Name == null))
                    throw new ArgumentException(string.Format("Cashier.KeyId cannot be null"));
                NewDepartureCashier = value;
                // Clearing the old value here keeps the fallback branch of the getter from
                // reappearing after a new cashier, or null, has been assigned.
                OldDepartureCashier = null;
            }
        }

        /// <summary>
        /// Same merge as DepartureCashier, applied to the arrival-side holders. The same rule
        /// holds: a new cashier beats an old one, and setting always clears the old one.
        /// </summary>
        [DataMember]
        public Cashier ArrivalCashier
        {
            get
            {
                if (this.NewArrivalCashier != null)
                {
                    return this.NewArrivalCashier;
                }
                else if (OldArrivalCashier != null)
                {
                    // As on the departure side, the old-format name is rebuilt on each read in
                    // last-first-middle order, with only Name filled in.
                    return new Cashier()
                    {
                        Name = string.Format("{2} {0} {1}",
                            OldArrivalCashier.FirstName,
                            OldArrivalCashier.MiddleName,
                            OldArrivalCashier.LastName)
                    };
                }
                else return null;
            }
            set 
            {
                // Same guard as the departure setter. A cashier needs at least a KeyId or a Name,
                // and null clears the arrival cashier.
                if ((value != null) && (value.KeyId == null) && (value.Name == null))
                    throw new ArgumentException(string.Format("Cashier.KeyId cannot be null"));
                NewArrivalCashier = value;
                OldArrivalCashier = null;
            }
        }

        [DataMember]
        public Station MountStation { get; set; }

        [DataMember]
        public Station ReloadStation { get; set; }

        [DataMember]
        public string ReloadTime { get; set; }

        [DataMember]
        public List<Joint> Joints { get; set; }

        [DataMember]
        public List<Joint> JointsAfter { get; set; }

        [DataMember]
        public List<PassMark> PassMarks { get; set; }

        [DataMember]
        public List<FrontierMark> FrontierMarks { get; set; }

        /// <summary>
        /// This and the three properties below keep no state of their own. They read and write the
        /// Route returned by CurrentRoute, so even a read creates that Route if none exists yet.
        /// Because CurrentRoute itself is not a DataMember, these four properties are the only way
        /// its values pass through the contract.
        /// </summary>
        [NotNullValidator("Не обрано пункт відправлення.")]
        [DataMember]
        public Station StartStation
        {
            get
            {
                return CurrentRoute.StartStation;
            }
            set
            {
                CurrentRoute.StartStation = value;
            }
        }

        [DataMember]
        public Station EndStation
        {
            get
            {
                return CurrentRoute.EndStation;
            }
            set
            {
                CurrentRoute.EndStation = value;
            }
        }

        [DataMember]
        public Station AccumulationStation
        {
            get
            {
                return CurrentRoute.AccumulationStation;
            }
            set
            {
                CurrentRoute.AccumulationStation = value;
            }
        }

        [DataMember]
        [MaxLenValidator(10)]
        public string TransplanNumber
        {
            get
            {
                return CurrentRoute.TransplanNumber;
            }
            set
            {
                CurrentRoute.TransplanNumber = value;
            }
        }

        /// <summary>
        /// Null until CurrentRoute is first read; the getter fills it in.
        /// </summary>
        private Route _current_route;
        /// <summary>
        /// The getter creates an empty Route on first access, so it never returns null, even right
        /// after null is assigned. Assigning a new Route replaces the object behind StartStation,
        /// EndStation, AccumulationStation and TransplanNumber, which discards values set earlier
        /// through those properties. Assign the route first, then set the stations.
        /// </summary>
        public Route CurrentRoute
        { 
            get
            {
                if (_current_route == null)
                {
                    _current_route = new Route();
                }

                return _current_route;
            }
            set
            {
                _current_route = value;
            }
        }

        [DataMember]
        public List<Destination> DestinationsOld { get; set; }

        [DataMember]
        public ClientInfo Sender { get; set; }

        [DataMember]
        public string SendersAgentPosition { get; set; }

        [DataMember]
        public string SendersAgentName { get; set; }

        [DataMember]
        public string ExpediterCode { get; set; }

        [DataMember]
        public string ArrivalExpediter { get; set; }

        [DataMember]
        public ClientInfo Recipient { get; set; }

        [DataMember]
        public Consignee Consignee { get; set; }

        /// <summary>
        /// The list properties are not initialised by this class and can be null. UZEntryDateTime
        /// below guards Joints for this reason.
        /// </summary>
        [DataMember]
        public List<Stamp> StampCollection { get; set; }

        [DataMember]
        public LoadingStructure LoadingStructure { get; set; }

        [DataMember]
        public Currency DeclaredPriceCurrency { get; set; }

        [DataMember]
        [FloatValidator(15, 4)]
        public decimal? DeclaredPrice { get; set; }

        [DataMember]
        public bool? IsFrozen { get; set; }

        [DataMember]
        [MaxLenValidator(800)]
        public string NotesText { get; set; }

        [DataMember]
        [MaxLenValidator(200)]
        public string SignsText { get; set; }

        [DataMember]
        public string RailwayStampText { get; set; }

        [DataMember]
        [MaxLenValidator(200)]
        public string StampsText { get; set; }

        [DataMember]
        [MaxLenValidator(200)]
        public string NumbersText { get; set; }

        [DataMember]
        [MaxLenValidator(800)]
        public string RailwayNotesText { get; set; }

        [DataMember]
        [MaxLenValidator(800)]
        public string SenderNotesText { get; set; }

        [DataMember]
        [MaxLenValidator(800)]
        public string SenderDocumentsText { get; set; }

        [DataMember]
        [MaxLenValidator(800)]
        public string SenderApplicationFormText { get; set; }

        [DataMember]
        [MaxLenValidator(800)]
        public string CustomsNotesText { get; set; }

        [DataMember]
        public InternalCustomsDeclaration ICD { get; set; }

        [DataMember]
        public List<SpecialCondition> SpecialConditionCollection { get; set; }

        /// <summary>
        /// Unlike the nullable flags around it, this is a plain bool, so "not set" and false cannot
        /// be told apart.
        /// </summary>
        [DataMember]
        public bool ForNextLoad { get; set; }

        [DataMember]
        public PayInfo PayInfo { get; set; }

        [DataMember]
        [FloatValidator()]
        public decimal? Distance { get; set; }

        [DataMember]
        public string CalculationReasonText { get; set; }

        [DataMember]
        public string Tk1TariffSchemeCode { get; set; }

        [DataMember]
        public List<AdditionalPayment> AdditionalPaymentCollection { get; set; }

        [DataMember]
        public Payer DeparturePayerClient { get; set; }

        [DataMember]
        public List<TransitPayer> TransitPayers { get; set; }

        [DataMember]
        public OutsidePayerInfo OutsidePayer { get; set; }

        [DataMember]
        public Payer ForwardingPayer { get; set; }

        [DataMember]
        public List<Conductor> Conductors { get; set; }

        [DataMember]
        public CimInfo CimInfo { get; set; }

        [DataMember]
        public ReaddressationInfo ReaddressationInfo { get; set; }

        [DataMember]
        public BeforeReissuanceInfo BeforeReissuanceInfo { get; set; }

        [DataMember]
        public string FinishDateTime { get; set; }

        [DataMember]
        public string ReissuanceDateTime { get; set; }

        [DataMember]
        [MaxLenValidator(120)]
        public string PlaceOfContract { get; set; }

        [DataMember]
        [MaxLenValidator(120)]
        public string GermanPlaceOfContract { get; set; }

        [DataMember]
        public string DateOfContract { get; set; }

        [DataMember]
        public string UniqueKey { get; set; }

        /// <summary>
        /// The document type is a nullable unsigned number, while DocumentSeries below is text
        /// limited to two characters.
        /// </summary>
        [DataMember]
        [UIntValidator()]
        public uint? DocumentType { get; set; }

        [DataMember]
        [MaxLenValidator(2)]
        public string DocumentSeries { get; set; }

        [DataMember]
        public bool? IsMilitary { get; set; }            

        [DataMember]
        public bool? ForeignNotAccept { get; set; }

        [DataMember]
        [UIntValidator(6)]
        public uint? ArrivalBookNumber { get; set; }

        [DataMember]
        public DistanceSettingKind DistanceSettingKind { get; set; }

        [DataMember]
        public GuardKindInfo GuardKindInfo { get; set; }

        [DataMember]
        public LoaderKindInfo LoaderKindInfo { get; set; }

        [DataMember]
        public LoaderKindInfo UnloaderKindInfo { get; set; }

        [DataMember]
        public Country DepartureCountry { get; set; }

        [DataMember]
        public Country DestinationCountry { get; set; }

        [DataMember]
        public WeighingMethodKindInfo WeighingMethodKindInfo { get; set; }

        [DataMember]
        [MaxLenValidator(50)]
        public string WeighingDeviceSerialNumber { get; set; }

        /// <summary>
        /// Both weights use UFloatValidator rather than the FloatValidator used on the money
        /// fields. The arguments are the same (5, 1) for brutto and netto.
        /// </summary>
        [DataMember]
        [UFloatValidator(5, 1)]
        public decimal? BruttoWeight { get; set; }

        [DataMember]
        [UFloatValidator(5, 1)]
        public decimal? NettoWeight { get; set; }

        [DataMember]
        [FloatValidator()]
        public decimal? DeliverMoney { get; set; }

        [DataMember]
        [FloatValidator()]
        public decimal? OverPayMoney { get; set; }

        [DataMember]
        public StationWorkKindInfo ArrivalStationWorkKindInfo { get; set; }

        [DataMember]
        [UIntValidator(3)]
        public uint? ConductorsCount { get; set; }

        [DataMember]
        [FloatValidator()]
        public decimal? DeparturePaymentMoney { get; set; }

        [DataMember]
        public string BranchTrackOwnerName { get; set; }

        [DataMember]
        public string SpecialSenderNotes { get; set; }

        [DataMember]
        public List<TariffCoefficientInformation> TariffCoefficientInformations { get; set; }

        [DataMember]
        public BlankInfo BlankInfo { get; set; }

        [DataMember]
        public List<CarrierSmgs> Carriers { get; set; }

        [DataMember]
        public List<Act> Acts { get; set; }

        [DataMember]
        public List<CommercialAct> CommercialActs { get; set; }

        [DataMember]
        public string ArrivalRouteNumber { get; set; }

        [DataMember]
        [MaxLenValidator(400)]
        public string RailwayOptionalNotes { get; set; }

        [DataMember]
        public List<SenderStatement> SenderStatements { get; set; }

        [DataMember]
        public List<DeliveryDateChange> DeliveryDateChanges { get; set; }

        [DataMember]
        public List<DeliveryDateChangeSmgs> DeliveryDateChangesSmgs { get; set; }

        [DataMember]
        public List<CarrierStatement> CarrierStatements { get; set; }

        [DataMember]
        public List<CommercialCondition> CommercialConditions { get; set; }

        [DataMember]
        public string DeclaredPriceText { get; set; }

        [DataMember]
        public string PlanLoadDate { get; set; }

        /// <summary>
        /// This date and the other date and time fields here are stored as plain strings.
        /// ParseDateString can turn them into DateTime when they match one of its two formats;
        /// otherwise it yields null.
        /// </summary>
        [DataMember]
        public string CreatedDate { get; set; }

        [DataMember]
        public string RegistrationDate { get; set; }

        [DataMember]
        public string CargoAcceptDate { get; set; }

        [DataMember]
        public string UncrediationDate { get; set; }

        [DataMember]
        public string SendDateTime { get; set; }

        [DataMember]
        public string OperationEndDateTime { get; set; }

        [DataMember]
        public string DeliverDateTime { get; set; }

        [DataMember]
        public string RealDeliverDateTime { get; set; }

        [DataMember]
        public string NotificationDateTime { get; set; }

        [DataMember]
        public Warrant WagonsWarrant { get; set; }
        
        [DataMember]
        public List<CoverDocInfo> CoverDocs { get; set; }
        
        [DataMember]
        public bool? BySenderWarrant { get; set; }

        [DataMember]
        public string Language { get; set; }

        [DataMember]
        public TransitWaybill TW { get; set; }

        [DataMember]
        public string WagonsSignBySender { get; set; }

        [DataMember]
        public string UZWagonsRodBySender { get; set; }

        [DataMember]
        public string UZWagonsRodByUZ { get; set; }

        [DataMember]
        public string UZWagonsCountBySender { get; set; }

        [DataMember]
        public string UZWagonsCountByUZ { get; set; }

        [DataMember]
        public string DoubleOperCount { get; set; }
        /// <summary>
        /// Референс документа -  наряда на погрузку
        /// </summary>
        [DataMember]
        public List<EOrderLoadInfo> EOrderLoads { get; set; }

        /// <summary>
        /// Read-only and not a DataMember, so it is never serialized. It returns the JointDateTime
        /// of the first entry in Joints, in list order, whose IsExit equals false and whose
        /// station's railway administration code is "22". A null Joints list, no matching entry, or
        /// a joint with a null station or administration all give null.
        /// </summary>
        public string UZEntryDateTime
        {
            get
            {
                if (Joints != null)
                {
                    var uz_joint = Joints.Find(x => x.IsExit == false && x.Station != null && 
                        x.Station.RailwayAdministration != null && 
                        x.Station.RailwayAdministration.Code == "22");
                    if (uz_joint != null)
                    {
                        return uz_joint.JointDateTime;
                    }
                }

                return null;
            }
        }

        
        /// <summary>
        /// Uses no instance state. Null or empty input returns null immediately, and any text that
        /// matches neither format also returns null instead of throwing.
        /// </summary>
        public DateTime? ParseDateString(string date)
        {
            if (string.IsNullOrEmpty(date))
            {
                return null;
            }

            DateTime result;
            // The full format with seconds is listed first; either format may match. A value with
            // a time but no seconds, or a single-digit day or month without a leading zero,
            // matches neither and returns null.
            string[] provided_formats = { "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy" };

            // The invariant culture fixes the separators regardless of the machine's settings.
            // DateTimeStyles.None permits no leading or trailing whitespace. A date-only value
            // parses as midnight of that day, and the result's Kind is Unspecified.
            if (DateTime.TryParseExact(date,
                provided_formats,
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out result))
            {
                return result;
            }

            return null;
        }
    }

    /// <summary>
    /// A reference from the consignment to a loading order, as listed in Consignment.EOrderLoads.
    /// It carries identifiers, payer, cargo and wagon-owner details, and wagon counts.
    /// WagCountInDoc and CanLink are computed from these counts rather than stored.
    /// </summary>
    [Serializable]
    [DataContract]
    public class EOrderLoadInfo
    {
        [DataMember]
        public string EOrderId { get; set; }
        [DataMember]
        public string EOrderNumber { get; set; }
        [DataMember]
        public string EOrderIdMesplan { get; set; }
        [DataMember]
        public string EOrderLoadId { get; set; }
        [DataMember]
        public string EOrderLoadNumber { get; set; }
        [DataMember]
        public string EOrderLoadDate { get; set; }
        [DataMember]
        public string DoubleOper { get; set; }
        [DataMember]
        public string ShuttleTrain { get; set; }
        [DataMember]
        public string PayerCode { get; set; }
        [DataMember]
        public string PayerName { get; set; }
        [DataMember]
        public string EtsngCode { get; set; }
        [DataMember]
        public string EtsngName { get; set; }
        [DataMember]
        public string KRSCode { get; set; }
        [DataMember]
        public string KRSName { get; set; }
        [DataMember]
        public string WagonProperty { get; set; }
        [DataMember]
        public string WagonOwnerKind { get; set; }
        [DataMember]
        public string WagonOwnerCode { get; set; }
        [DataMember]
        public string WagonOwnerName { get; set; }
        /// <summary>
        /// The per-owner breakdown of wagons for this order load. Each entry is an
        /// EOrderOwnerWagonsInfo.
        /// </summary>
        [DataMember]
        public List<EOrderOwnerWagonsInfo> WagonOwners { get; set; }
        [DataMember]
        public string ConditionType { get; set; }
        [DataMember]
        public string ConditionDescription { get; set; }
        /// <summary>
        /// Approved and available counts are plain stored values. Only WagCountAvailable takes part
        /// in CanLink.
        /// </summary>
        [DataMember]
        public int WagCountApproved {get;set;}
        [DataMember]
        public int WagCountAvailable {get;set;}
        /// <summary>
        /// Always computed from WagInfo: 0 when WagInfo is null, otherwise the number of entries.
        /// The empty setter lets the property stay a DataMember, since the data contract serializer
        /// needs a set accessor. Any incoming value is discarded, and the count is recalculated on
        /// every read.
        /// </summary>
        [DataMember]
        public int WagCountInDoc { 
            get
            {
                if(WagInfo == null) return 0;
                return WagInfo.Count;
            }
            set{}
        }
        /// <summary>
        /// Each string in this list counts as one wagon already in the document, which is what
        /// WagCountInDoc and CanLink count.
        /// </summary>
        [DataMember]
        public List<string> WagInfo { get;set;}
        /// <summary>
        /// True only while available wagons strictly exceed those already in the document. For
        /// example, with WagCountAvailable 5, three WagInfo entries give true and five give false.
        /// With a null WagInfo, any positive availability gives true. The empty setter serves the
        /// same purpose as on WagCountInDoc.
        /// </summary>
        [DataMember]
        public bool CanLink 
        { 
            get 
            {
                return WagCountAvailable > WagCountInDoc;
            }
            set { }
        }
    }

    /// <summary>
    /// One owner's share of the wagons in an order load. The count is held as text in WagCount, not
    /// as a number.
    /// </summary>
    [Serializable]
    [DataContract]
    public class EOrderOwnerWagonsInfo
    {
        [DataMember]
        public string Code { get; set; }
        [DataMember]
        public string Code6 { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string WagCount { get; set; }
    }

    /// <summary>
    /// The warrant attached to a consignment through WagonsWarrant. Only Number carries a
    /// validator, a length limit with its own message text. Date is free text.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Warrant
    {
        [DataMember]
        [MaxLenValidator(8, "№ дозволу (довіреності) власника  повинен складатись якнайбільше з {1} літер.")]
        public string Number { get; set; }

        [DataMember]
        public string Date { get; set; }
    }

    /// <summary>
    /// Returned by the consignment's cashier properties. An instance rebuilt from the old format
    /// has only Name set, and the consignment setters accept an instance only if Name or KeyId is
    /// non-null.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Cashier
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string KeyId { get; set; }
    }
}
