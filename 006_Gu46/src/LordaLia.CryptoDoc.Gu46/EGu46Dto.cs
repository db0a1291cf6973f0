using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace LordaLia.CryptoDoc.Gu46 
{
    /// <summary>
    /// Abstract class of eGU46 document
    /// </summary>
    [Serializable]
    abstract public class EGu46Base
    {
        /// <summary>
        /// Get signature of eGU46 document
        /// </summary>
        /// <returns></returns>
        public byte[] GetSignature() 
        {
            // Signature is declared separately on each version rather than on the base, so the
            // base has to test the runtime type to reach the right field. EGu46_1_1 does not
            // derive from EGu46, so this test never matches a 1.1 document.
            if (this is EGu46)
                return ((EGu46)this).Signature;

            // Any derived type other than EGu46 is assumed to be EGu46_1_1. A further subclass of
            // EGu46Base would fail this cast with InvalidCastException, so a new document version
            // has to be added here and in SetSignature.
            return ((EGu46_1_1)this).Signature;
        }

        /// <summary>
        /// Set signature of eGU46 document. 
        /// This function needed mainly to attach signature to actual signed document 
        /// </summary>
        /// <param name="signature">signature to attach to eGu46 document</param>
        public void SetSignature(byte[] signature) 
        {
            // Same type test as GetSignature. A type that is neither EGu46 nor EGu46_1_1 throws
            // InvalidCastException before anything is assigned. The array reference is stored as
            // given, so later changes the caller makes to that array show in the document.
            if (this is EGu46)
                ((EGu46)this).Signature = signature;
            else
                ((EGu46_1_1)this).Signature = signature;
        }
    }

    /// <summary>
    /// Data representation of eGU46 document
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "egu46", Namespace = "uz:rwc:gu-46:1.0")]
    public class EGu46 : EGu46Base
    {
        /// <summary>
        /// initial namespace of eGU46. Document with different namespace cannot be loaded
        /// </summary>
        public static readonly string RootNamespace = "uz:rwc:gu-46:1.0";

        /// <summary>
        /// Data of eGU46 document. It represents one of three states
        /// </summary>
        [XmlElement(ElementName = "agreed", Type = typeof(AgreedData))]
        [XmlElement(ElementName = "one-side", Type = typeof(OneSideData))]
        [XmlElement(ElementName = "approving", Type = typeof(ApprovingData))]
        public AbstractBaseData<EGu46, IActor> Data;


        /// <summary>
        /// Signature of eGU46 document
        /// </summary>
        [XmlElement(ElementName = "signature")]
        public byte[] Signature;

        /// <summary>
        /// Accepting document processing method by IActor context
        /// </summary>
        /// <param name="actor">IActor context</param>
        public void Process(IActor actor) 
        {
            // Data holds whichever of agreed, one-side or approving was present in the XML. The
            // call dispatches to that state's override, which then calls the matching actor
            // overload. A document whose Data is null throws NullReferenceException here.
            Data.Process(this, actor);
        }

        /// <summary>
        /// Starting recursive processing of document
        /// </summary>
        /// <param name="actor">IActor context</param>
        public void ProcessRecur(IActor actor)
        {
            // Unlike Process, this walks nested documents through the wrapping states until an
            // approving body is reached.
            Data.ProcessRecur(this, actor);
        }
    }

    /// <summary>
    /// Data representation of eGU46 document
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "egu46", Namespace = "uz:rwc:gu-46:1.1")]
    public class EGu46_1_1 : EGu46Base
    {
        /// <summary>
        /// initial namespace of eGU46 version 1.1. Document with different namespace cannot be loaded
        /// </summary>
        public static readonly string RootNamespace = "uz:rwc:gu-46:1.1";

        /// <summary>
        /// Data of eGU46 document. It represents one of three states
        /// </summary>
        [XmlElement(ElementName = "one-side", Type = typeof(OneSideData_1_1))]
        [XmlElement(ElementName = "agreed", Type = typeof(AgreedData_1_1))]
        [XmlElement(ElementName = "approving", Type = typeof(ApprovingData_1_1))]        
        public AbstractBaseData<EGu46_1_1, IActor_1_1> Data;


        /// <summary>
        /// Signature of eGU46 document
        /// </summary>
        [XmlElement(ElementName = "signature")]
        public byte[] Signature;

        /// <summary>
        /// Accepting document processing method by IActor context
        /// </summary>
        /// <param name="actor">IActor context</param>
        public void Process(IActor_1_1 actor)
        {
            // Version 1.1 counterpart of EGu46.Process. It takes IActor_1_1, so a 1.0 actor cannot
            // be given a 1.1 document. The two versions share the element name egu46 and differ
            // only in XML namespace.
            Data.Process(this, actor);
        }

        /// <summary>
        /// Starting recursive processing of document
        /// </summary>
        /// <param name="actor">IActor context</param>
        public void ProcessRecur(IActor_1_1 actor)
        {
            // Starts the same outer-to-inner walk as the 1.0 document, over 1.1 states only.
            Data.ProcessRecur(this, actor);
        }
    }

    /// <summary>
    /// General purpose class to process data of eGU46 document
    /// </summary>
    /// <typeparam name="T">type of document</typeparam>
    /// <typeparam name="I">type of actor context</typeparam>
    [Serializable]
    abstract public class AbstractBaseData<T, I> where T: class where I: IActorBase
    {
        /// <summary>
        /// NOTE: THIS FUNCTION INFERS A METHOD OF I (IActor OR IActor_1_1)
        /// function defines served body when context had accepted document
        /// </summary>
        /// <param name="document">document within data</param>
        /// <param name="actor">IActor context</param>
        abstract public void Process(T document, I actor);

        /// <summary>
        /// called when recur processing of document started
        /// </summary>
        /// <param name="document">document within data</param>
        /// <param name="actor">IActor context</param>
        abstract public void ProcessRecur(T document, I actor);
    }

    /// <summary>
    /// Approving data of eGU46 document
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "approving", Namespace = "uz:rwc:gu-46:1.0")]
    public class ApprovingData : AbstractBaseData<EGu46, IActor>
    {
        /// <summary>
        /// Body of gu46 document
        /// </summary>
        [XmlElement(ElementName = "gu46")]
        public Gu46Doc Gu46;

        /// <summary>
        /// [implement method] see @link ApprovingData.Process in IActor
        /// </summary>
        /// <param name="document">document within data</param>
        /// <param name="actor">IActor context</param>
        public override void Process(EGu46 document, IActor actor)
        {
            // Passing this with its static type ApprovingData makes the compiler pick the actor
            // overload for the approving state. That is why each state overrides the method with
            // an identical-looking line instead of sharing one call in the base class.
            actor.Process(document, this);
        }

        /// <summary>
        /// [implement method] see @link ApprovingData.ProcessRecur in IActor
        /// </summary>
        /// <param name="document">document within data</param>
        /// <param name="actor">IActor context</param>
        public override void ProcessRecur(EGu46 document, IActor actor)
        {
            // The approving state holds the body and no nested document. Recursive processing ends
            // here with a single actor call, exactly as in Process.
            actor.Process(document, this);
        }
    }

    /// <summary>
    /// Approving data of eGU46 document version 1.1
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "approving", Namespace = "uz:rwc:gu-46:1.1")]
    public class ApprovingData_1_1 : AbstractBaseData<EGu46_1_1, IActor_1_1>
    {
        /// <summary>
        /// Body of gu46 document
        /// </summary>
        [XmlElement(ElementName = "gu46")]
        public Gu46Doc_1_1 Gu46;

        /// <summary>
        /// [implement method] see @link ApprovingData_1_1.Process in IActor_1_1
        /// </summary>
        /// <param name="document">document within data</param>
        /// <param name="actor">IActor context</param>
        public override void Process(EGu46_1_1 document, IActor_1_1 actor)
        {
            // Static type ApprovingData_1_1 selects the IActor_1_1 overload for the 1.1 approving
            // state.
            actor.Process(document, this);
        }

        /// <summary>
        /// [implement method] see @link ApprovingData_1_1.ProcessRecur in IActor_1_1
        /// </summary>
        /// <param name="document">document within data</param>
        /// <param name="actor">IActor context</param>
        public override void ProcessRecur(EGu46_1_1 document, IActor_1_1 actor)
        {
            // End of recursion for version 1.1: the approving body has no nested document to
            // descend into.
            actor.Process(document, this);
        }
    }

    /// <summary>
    /// Body of of gu46 document
    /// </summary>
    [Serializable]
    public class Gu46Doc
    {
        /// <summary>
        /// Document number
        /// </summary>
        [XmlAttribute(AttributeName = "num")]
        public string Num;

        /// <summary>
        /// Document date in numeric form without time
        /// </summary>
        [XmlAttribute(AttributeName = "gu46_date")]
        public string Gu46Date;

        /// <summary>
        /// Report date in numeric form without time
        /// </summary>
        [XmlAttribute(AttributeName = "report_date")]
        public string ReportDate;

        /// <summary>
        /// Executant stantion of document in numeric form
        /// </summary>
        [XmlAttribute(AttributeName = "esr_mount")]
        public string EsrMount;

        /// <summary>
        /// Executant stantion of document in its full force, may be empty
        /// </summary>
        [XmlAttribute(AttributeName = "esr_mount_name")]
        public string EsrMountName;

        /// <summary>
        /// Stantion of RW organisation, may be empty for eGU46 from 13.11.2018
        /// </summary>
        [XmlAttribute(AttributeName = "rw_mount_name")]
        public string RwMountName;

        /// <summary>
        /// Sign of document in string form
        /// </summary>
        [XmlAttribute(AttributeName = "sign")]
        public string Sign;

        /// <summary>
        /// Total distance to travel, may be empty for eGU46 from 13.11.2018
        /// </summary>
        [XmlAttribute(AttributeName = "distance")]
        public string Distance;

        /// <summary>
        /// Partial distance to travel, may be empty for eGU46 from 13.11.2018
        /// </summary>
        [XmlAttribute(AttributeName = "distance_cl")]
        public string DistanceCl;

        /// <summary>
        /// Total distance to travel on UZ route, may be empty for eGU46 from 13.11.2018
        /// </summary>
        [XmlAttribute(AttributeName = "distance_uz")]
        public string DistanceUz;

        /// <summary>
        /// Total sum of document, if key is present must be equal to values calculation from list of serives
        /// </summary>
        [XmlAttribute(AttributeName = "total_sum")]
        public string TotalSum;

        /// <summary>
        /// Total sum of maneuver service, if key is present must be equal to values calculation from list of serives
        /// </summary>
        [XmlAttribute(AttributeName = "manevr_sum")]
        public string ManevrSum;

        /// <summary>
        /// Total sum of give/take service, if key is present must be equal to values calculation from list of serives
        /// </summary>
        [XmlAttribute(AttributeName = "givetake_sum")]
        public string GiveTakeSum;

        /// <summary>
        /// Count of wagons per document, if key is present must be egual to count of wagons
        /// </summary>
        [XmlAttribute(AttributeName = "wagon_count")]
        public string WagonCount;

        /// <summary>
        /// Total VAT withhold to or from organisation
        /// </summary>
        [XmlAttribute(AttributeName = "total_vat")]
        [System.Runtime.Serialization.OptionalField]
        public string TotalVat;

        /// <summary>
        /// Convert state to and from TotalVat
        /// </summary>
        [XmlIgnore]
        public double? TotalVatProperty
        {
            // The typed properties are XmlIgnore, so the string field is the only serialized
            // state. Each get reparses the string, and each set rewrites it. Money fields go
            // through the kopek conversion, unlike the distances below.
            get => ValueConverter.KopekStringValueToNullableDouble(TotalVat, ValueConverter.FormatDouble13);
            set => TotalVat = ValueConverter.NullableDoubleToKopekStringValue(value, ValueConverter.FormatDouble13);
        }

        /// <summary>
        /// Convert state to and from Gu46Date
        /// </summary>
        [XmlIgnore]
        public DateTime? Gu46DateProperty
        {
            // No format argument is passed, so the converter's default date format applies.
            // Exchange rate, service and daily total dates pass an explicit day.month.year pattern
            // instead.
            get => ValueConverter.StringValueToNullableDateTime(Gu46Date);
            set => Gu46Date = ValueConverter.NullableDateTimeToStringValue(value);
        }

        /// <summary>
        /// Convert state to and from ReportDate
        /// </summary>
        [XmlIgnore]
        public DateTime? ReportDateProperty
        {
            get => ValueConverter.StringValueToNullableDateTime(ReportDate);
            set => ReportDate = ValueConverter.NullableDateTimeToStringValue(value);
        }

        /// <summary>
        /// Convert state to and from Sign
        /// </summary>
        [XmlIgnore]
        public Gu46Sign SignProperty
        {
            // Sign is exposed as Gu46Sign. Setting the property replaces the raw attribute text
            // that is serialized.
            get => ValueConverter.StringValueToGu46Sign(Sign);
            set => Sign = ValueConverter.Gu46SignToStringValue(value);
        }

        /// <summary>
        /// Convert state to and from Distance
        /// </summary>
        [XmlIgnore]
        public double? DistanceProperty
        {
            // Distances use the plain double conversion with FormatDouble6p3, not the kopek
            // conversion used for the sums.
            get => ValueConverter.StringValueToNullableDouble(Distance, ValueConverter.FormatDouble6p3);
            set => Distance = ValueConverter.NullableDoubleToStringValue(value, ValueConverter.FormatDouble6p3);
        }

        /// <summary>
        /// Convert state to and from DistanceCl
        /// </summary>
        [XmlIgnore]
        public double? DistanceClProperty
        {
            get => ValueConverter.StringValueToNullableDouble(DistanceCl, ValueConverter.FormatDouble6p3);
            set => DistanceCl = ValueConverter.NullableDoubleToStringValue(value, ValueConverter.FormatDouble6p3);
        }

        /// <summary>
        /// Convert state to and from DistanceUz
        /// </summary>
        [XmlIgnore]
        public double? DistanceUzProperty
        {
            get => ValueConverter.StringValueToNullableDouble(DistanceUz, ValueConverter.FormatDouble6p3);
            set => DistanceUz = ValueConverter.NullableDoubleToStringValue(value, ValueConverter.FormatDouble6p3);
        }

        /// <summary>
        /// Convert state to and from TotalSum
        /// </summary>
        [XmlIgnore]
        public double? TotalSumProperty
        {
            // The typed getter does not check TotalSum against the services; the field comment's
            // equality rule is not enforced here.
            get => ValueConverter.KopekStringValueToNullableDouble(TotalSum, ValueConverter.FormatDouble13);
            set => TotalSum = ValueConverter.NullableDoubleToKopekStringValue(value, ValueConverter.FormatDouble13);
        }

        /// <summary>
        /// Convert state to and from ManevrSum
        /// </summary>
        [XmlIgnore]
        public double? ManevrSumProperty
        {
            get => ValueConverter.KopekStringValueToNullableDouble(ManevrSum, ValueConverter.FormatDouble13);
            set => ManevrSum = ValueConverter.NullableDoubleToKopekStringValue(value, ValueConverter.FormatDouble13);
        }

        /// <summary>
        /// Convert state to and from GiveTakeSum
        /// </summary>
        [XmlIgnore]
        public double? GiveTakeSumProperty
        {
            get => ValueConverter.KopekStringValueToNullableDouble(GiveTakeSum, ValueConverter.FormatDouble13);
            set => GiveTakeSum = ValueConverter.NullableDoubleToKopekStringValue(value, ValueConverter.FormatDouble13);
        }

        /// <summary>
        /// Convert state to and from WagonCount
        /// </summary>
        [XmlIgnore]
        public int? WagonCountProperty
        {
            // The getter only parses WagonCount. It is not compared with Wagons.Length here,
            // although the field comment requires the two to match.
            get => ValueConverter.StringValueToNullableInt(WagonCount);
            set => WagonCount = ValueConverter.NullableIntToStringValue(value);
        }


        /// <summary>
        /// Branch entity
        /// </summary>
        [XmlElement(ElementName = "branch")]
        public Branch Branch;

        /// <summary>
        /// Direction entity of gu46 document
        /// </summary>
        [XmlElement(ElementName = "direction")]
        public Direction Direction;

        /// <summary>
        /// Organisation entity of gu46 document
        /// </summary>
        [XmlElement(ElementName = "org")]
        public Org Org;

        /// <summary>
        /// Payer entity of gu46 document
        /// </summary>
        [XmlElement(ElementName = "payer")]
        public Payer Payer;

        /// <summary>
        /// Wagons present in gu46 document
        /// </summary>
        [XmlArray(ElementName = "wagons")]
        [XmlArrayItem(ElementName = "wagon")]
        public Wagon[] Wagons;

        /// <summary>
        /// Services present in gu46 document
        /// </summary>
        [XmlArray(ElementName = "services")]
        [XmlArrayItem(ElementName = "service")]
        public Service[] Services;

        /// <summary>
        /// Daily totals, may be empty for eGU46 from 13.11.2018
        /// </summary>
        [XmlArray(ElementName = "daily_totals")]
        [XmlArrayItem(ElementName = "daily_total")]
        public DailyTotal[] DailyTotals;

        /// <summary>
        /// Incomes of organisation within document
        /// </summary>
        [XmlArray(ElementName = "incomes")]
        [XmlArrayItem(ElementName = "income")]
        public Income[] Incomes;
    }

    /// <summary>
    /// Body of of gu46 document
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class Gu46Doc_1_1 : Gu46Doc
    {
        /// <summary>
        /// Exploitation needs flag, may be empty
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        [XmlAttribute(AttributeName = "expl_needs")]
        public string Expl_needs;

        /// <summary>
        /// List of transportation marks, may be empty
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [XmlArray(ElementName = "marks")]
        [XmlArrayItem(ElementName = "mark")]
        public Mark[] Marks;


        /// <summary>
        /// Convert state to and from Expl_needs
        /// </summary>
        [XmlIgnore]
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public bool? ExplNeedsProperty
        {
            // The attribute is optional for both XML and data contract serialization. The nullable
            // type leaves room for an absent flag as distinct from false.
            get => ValueConverter.StringValueToNullableBool(Expl_needs);
            set => Expl_needs = ValueConverter.NullableBoolToStringValue(value);
        }
    }

    /// <summary>
    /// Transportation mark
    /// </summary>
    [Serializable]
    public class Mark
    {
        /// <summary>
        /// Code of mark
        /// </summary>
        [XmlAttribute(AttributeName = "code")]
        public string Code;

        /// <summary>
        /// Note text, may be empty
        /// </summary>
        [XmlAttribute(AttributeName = "text")]
        public string Text;
    }

    /// <summary>
    /// Branch entity
    /// </summary>
    [Serializable]
    public class Branch
    {
        /// <summary>
        /// Branch code in numeric value
        /// </summary>
        [XmlAttribute(AttributeName = "code")]
        public string Code;

        /// <summary>
        /// Branch name in characteric value
        /// </summary>
        [XmlAttribute(AttributeName = "name")]
        public string Name;
    }

    /// <summary>
    /// Direction entity
    /// </summary>
    [Serializable]
    public class Direction
    {
        /// <summary>
        /// Direction code in numeric value
        /// </summary>
        [XmlAttribute(AttributeName = "code")]
        public string Code;

        /// <summary>
        /// Direction name in characteric value
        /// </summary>
        [XmlAttribute(AttributeName = "name")]
        public string Name;
    }

    /// <summary>
    /// Organisation entity
    /// </summary>
    [System.Serializable]
    public class Org
    {
        /// <summary>
        /// Organisation code in numeric value
        /// </summary>
        [XmlAttribute(AttributeName = "code")]
        public string Code;

        /// <summary>
        /// Organisation name in characteric value
        /// </summary>
        [XmlAttribute(AttributeName = "name")]
        public string Name;

        /// <summary>
        /// Organisation EDRPOU code in characteric value
        /// </summary>
        [XmlAttribute(AttributeName = "edrpou")]
        [System.Runtime.Serialization.OptionalField]
        public string Edrpou;

        /// <summary>
        /// Branch office
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        [XmlAttribute(AttributeName = "branch_office")]
        public string BranchOffice;
    }

    /// <summary>
    /// Payer entity
    /// </summary>
    [Serializable]
    public class Payer
    {
        /// <summary>
        /// Payer code in numeric value
        /// </summary>
        [XmlAttribute(AttributeName = "code")]
        public string Code;

        /// <summary>
        /// Payer sub code in numeric value
        /// </summary>
        [XmlAttribute(AttributeName = "subcode")]
        public string SubCode;

        /// <summary>
        /// Payer name in characteric value
        /// </summary>
        [XmlAttribute(AttributeName = "name")]
        public string Name;

        /// <summary>
        /// Cash payment property holder
        /// </summary>
        [XmlAttribute(AttributeName = "pay_cash")]
        public string PayCash;
    }

    /// <summary>
    /// Wagon entity
    /// </summary>
    [Serializable]
    public class Wagon
    {
        /// <summary>
        /// Wagon number in 8-number form
        /// </summary>
        [XmlAttribute(AttributeName = "wagon_num")]
        public string WagonNum;

        /// <summary>
        /// Wagon owner code in numeric value
        /// </summary>
        [XmlAttribute(AttributeName = "owner_code")]
        public string OwnerCode;

        /// <summary>
        /// Wagon giving time in format dd.MM.yyyy hh:mm, where hh:mm - application time
        /// </summary>
        [XmlAttribute(AttributeName = "giving_time")]
        public string GivingTime;

        /// <summary>
        /// Wagon taking time in format dd.MM.yyyy hh:mm, where hh:mm - application time
        /// </summary>
        [XmlAttribute(AttributeName = "taking_time")]
        public string TakingTime;

        /// <summary>
        /// Wagon delivering time in format dd.MM.yyyy hh:mm, where hh:mm - application time
        /// </summary>
        [XmlAttribute(AttributeName = "delivering_time")]
        public string DeliveringTime;

        /// <summary>
        /// Wagon using time in format hh:mm, where hh:mm - using time
        /// </summary>
        [XmlAttribute(AttributeName = "using_time")]
        public string UsingTime;

        /// <summary>
        /// Wagon payment time in format hh:mm, where hh:mm - payment time
        /// </summary>
        [XmlAttribute(AttributeName = "payment_time")]
        public string PaymentTime;

        /// <summary>
        /// Wagon owner delay time
        /// </summary>
        [XmlAttribute(AttributeName = "owner_delay_time")]
        public string OwnerDelayTime;

        /// <summary>
        /// Wagon railway delay time
        /// </summary>
        [XmlAttribute(AttributeName = "rw_delay_time")]
        public string RwDelayTime;

        /// <summary>
        /// Wagon using sum in characteric value
        /// </summary>
        [XmlAttribute(AttributeName = "using_sum")]
        public string UsingSum;

        /// <summary>
        /// Order number for give action, may be empty
        /// </summary>
        [XmlAttribute(AttributeName = "gu45_give_num")]
        public string Gu45GiveNum;

        /// <summary>
        /// Order number for take action, may be empty
        /// </summary>
        [XmlAttribute(AttributeName = "gu45_take_num")]
        public string Gu45TakeNum;

        /// <summary>
        /// Agreed gu23 number, may be empty
        /// </summary>
        [XmlAttribute(AttributeName = "gu23_num")]
        public string Gu23Num;

        /// <summary>
        /// Comment to wagon, may be empty for eGU46 from 13.11.2018
        /// </summary>
        [XmlAttribute(AttributeName = "comment")]
        public string Comment;

        /// <summary>
        /// Exchange rate among roads
        /// </summary>
        [XmlAttribute(AttributeName = "exchange_rate_fr")]
        public string ExchangeRateFr;

        /// <summary>
        /// Exchange rate date
        /// </summary>
        [XmlAttribute(AttributeName = "exchange_rate_date")]
        public string ExchangeRateDate;


        /// <summary>
        /// Convert state to and from GivingTime
        /// </summary>
        [XmlIgnore]
        public DateTime? GivingTimeProperty
        {
            // Giving, taking and delivering stamps use the full DateTime conversion with the
            // default format.
            get => ValueConverter.StringValueToNullableDateTime(GivingTime);
            set => GivingTime = ValueConverter.NullableDateTimeToStringValue(value);
        }

        /// <summary>
        /// Convert state to and from TakingTime
        /// </summary>
        [XmlIgnore]
        public DateTime? TakingTimeProperty
        {
            get => ValueConverter.StringValueToNullableDateTime(TakingTime);
            set => TakingTime = ValueConverter.NullableDateTimeToStringValue(value);
        }

        /// <summary>
        /// Convert state to and from DeliveringTime
        /// </summary>
        [XmlIgnore]
        public DateTime? DeliveringTimeProperty
        {
            get => ValueConverter.StringValueToNullableDateTime(DeliveringTime);
            set => DeliveringTime = ValueConverter.NullableDateTimeToStringValue(value);
        }

        /// <summary>
        /// Convert state to and from UsingTime
        /// </summary>
        [XmlIgnore]
        public TimeSpan? UsingTimeProperty
        {
            // hh:mm durations go through the narrow TimeSpan converters rather than the DateTime
            // ones used for the stamps above.
            get => ValueConverter.NarrowStringValueToNullableTimeSpan(UsingTime);
            set => UsingTime = ValueConverter.NullableTimeSpanToNarrowStringValue(value);
        }

        /// <summary>
        /// Convert state to and from OwnerDelayTime
        /// </summary>
        [XmlIgnore]
        public TimeSpan? OwnerDelayTimeProperty
        {
            get => ValueConverter.NarrowStringValueToNullableTimeSpan(OwnerDelayTime);
            set => OwnerDelayTime = ValueConverter.NullableTimeSpanToNarrowStringValue(value);
        }

        /// <summary>
        /// Convert state to and from RwDelayTime
        /// </summary>
        [XmlIgnore]
        public TimeSpan? RwDelayTimeProperty
        {
            get => ValueConverter.NarrowStringValueToNullableTimeSpan(RwDelayTime);
            set => RwDelayTime = ValueConverter.NullableTimeSpanToNarrowStringValue(value);
        }

        /// <summary>
        /// Convert state to and from PaymentTime
        /// </summary>
        [XmlIgnore]
        public TimeSpan? PaymentTimeProperty
        {
            get => ValueConverter.NarrowStringValueToNullableTimeSpan(PaymentTime);
            set => PaymentTime = ValueConverter.NullableTimeSpanToNarrowStringValue(value);
        }

        /// <summary>
        /// Convert state to and from UsingSum
        /// </summary>
        [XmlIgnore]
        public double? UsingSumProperty
        {
            get => ValueConverter.KopekStringValueToNullableDouble(UsingSum, ValueConverter.FormatDouble13);
            // Wagon using sum is stored like the document sums, through the kopek conversion with
            // FormatDouble13.
            set => UsingSum = ValueConverter.NullableDoubleToKopekStringValue(value, ValueConverter.FormatDouble13);
        }

        /// <summary>
        /// Convert state to and from ExchangeRateFr
        /// </summary>
        [XmlIgnore]
        public double? ExchangeRateFrProperty
        {
            // The exchange rate uses FormatDouble8p4 with plain double conversion, not the kopek
            // conversion of the money fields.
            get => ValueConverter.StringValueToNullableDouble(ExchangeRateFr, ValueConverter.FormatDouble8p4);
            set => ExchangeRateFr = ValueConverter.NullableDoubleToStringValue(value, ValueConverter.FormatDouble8p4);
        }

        /// <summary>
        /// Convert state to and from ExchangeRateDate
        /// </summary>
        [XmlIgnore]
        public DateTime? ExchangeRateDateProperty
        {
            // The escaped dots are literal separators in the .NET custom format, so this date is
            // day, month and four-digit year only, without a time part.
            get => ValueConverter.StringValueToNullableDateTime(ExchangeRateDate, "dd\\.MM\\.yyyy");
            set => ExchangeRateDate = ValueConverter.NullableDateTimeToStringValue(value, "dd\\.MM\\.yyyy");
        }
    }

    /// <summary>
    /// Service entity
    /// </summary>
    [Serializable]
    public class Service
    {
        /// <summary>
        /// Service report date in format dd.MM.yyyy
        /// </summary>
        [XmlAttribute(AttributeName = "report_date")]
        public string ReportDate;

        /// <summary>
        /// Service operation time
        /// </summary>
        [XmlAttribute(AttributeName = "oper_time")]
        public string OperTime;

        /// <summary>
        /// Maneuver time in format hh:mm, where hh:mm - maneuver time
        /// </summary>
        [XmlAttribute(AttributeName = "manevr_time")]
        public string ManevrTime;

        /// <summary>
        /// Service wagon count
        /// </summary>
        [XmlAttribute(AttributeName = "wagon_count")]
        public string WagonCount;

        /// <summary>
        /// Maneuver payment amount
        /// </summary>
        [XmlAttribute(AttributeName = "manevr_payment")]
        public string ManevPayment;

        /// <summary>
        /// Service doucument number
        /// </summary>
        [XmlAttribute(AttributeName = "doc_num")]
        public string DocNum;

        /// <summary>
        /// Service doucument type
        /// </summary>
        [XmlAttribute(AttributeName = "doc_type")]
        public string DocType;

        /// <summary>
        /// Service doucument date
        /// </summary>
        [XmlAttribute(AttributeName = "doc_date")]
        public string DocDate;

        /// <summary>
        /// Comment for service, may be empty for eGU46 from 13.11.2018
        /// </summary>
        [XmlAttribute(AttributeName = "comment")]
        public string Comment;


        /// <summary>
        /// Convert state to and from ReportDate
        /// </summary>
        [XmlIgnore]
        public DateTime? ReportDateProperty
        {
            // Same explicit day.month.year pattern as the wagon exchange rate date. The
            // document-level ReportDate uses the default format instead.
            get => ValueConverter.StringValueToNullableDateTime(ReportDate, "dd\\.MM\\.yyyy");
            set => ReportDate = ValueConverter.NullableDateTimeToStringValue(value, "dd\\.MM\\.yyyy");
        }

        /// <summary>
        /// Convert state to and from DocType
        /// </summary>
        [XmlIgnore]
        public Gu46AOperationKind DocTypeProperty
        {
            // DocType is exposed as Gu46AOperationKind. Setting the property replaces the raw
            // attribute text.
            get => ValueConverter.StringValueToGu46AOperationKind(DocType);
            set => DocType = ValueConverter.Gu46AOperationKindToStringValue(value);
        }

        /// <summary>
        /// Convert state to and from OperTime
        /// </summary>
        [XmlIgnore]
        public DateTime? OperTimeProperty
        {
            // OperTime uses the default date format, unlike ReportDate and DocDate of the same
            // service.
            get => ValueConverter.StringValueToNullableDateTime(OperTime);
            set => OperTime = ValueConverter.NullableDateTimeToStringValue(value);
        }

        /// <summary>
        /// Convert state to and from ManevrTime
        /// </summary>
        [XmlIgnore]
        public TimeSpan? ManevrTimeProperty
        {
            get => ValueConverter.NarrowStringValueToNullableTimeSpan(ManevrTime);
            set => ManevrTime = ValueConverter.NullableTimeSpanToNarrowStringValue(value);
        }

        /// <summary>
        /// Convert state to and from ManevPayment
        /// </summary>
        [XmlIgnore]
        public double? ManevPaymentProperty
        {
            // The maneuver payment is money and goes through the kopek conversion.
            get => ValueConverter.KopekStringValueToNullableDouble(ManevPayment, ValueConverter.FormatDouble13);
            set => ManevPayment = ValueConverter.NullableDoubleToKopekStringValue(value, ValueConverter.FormatDouble13);
        }

        /// <summary>
        /// Convert state to and from DocDate
        /// </summary>
        [XmlIgnore]
        public DateTime? DocDateProperty
        {
            get => ValueConverter.StringValueToNullableDateTime(DocDate, "dd\\.MM\\.yyyy");
            set => DocDate = ValueConverter.NullableDateTimeToStringValue(value, "dd\\.MM\\.yyyy");
        }

        /// <summary>
        /// Convert state to and from WagonCount
        /// </summary>
        [XmlIgnore]
        public int? WagonCountProperty
        {
            get => ValueConverter.StringValueToNullableInt(WagonCount);
            set => WagonCount = ValueConverter.NullableIntToStringValue(value);
        }
    }

    /// <summary>
    /// Daily total entity, may be empty for eGU46 from 13.11.2018
    /// </summary>
    [Serializable]
    public class DailyTotal
    {
        /// <summary>
        /// Report date of entity
        /// </summary>
        [XmlAttribute(AttributeName = "report_date")]
        public string ReportDate;

        /// <summary>
        /// Total amount for report date
        /// </summary>
        [XmlAttribute(AttributeName = "report_date_sum")]
        public string ReportDateSum;

        /// <summary>
        /// Total amount for previous report date + total
        /// </summary>
        [XmlAttribute(AttributeName = "report_date_all_sum")]
        public string ReportDateAllSum;

        /// <summary>
        /// Total amount of wagon using for report date
        /// </summary>
        [XmlAttribute(AttributeName = "wagon_count")]
        public string WagonCount;

        /// <summary>
        /// No typed accessor exists for this attribute; it is read and written only as the raw
        /// string.
        /// </summary>
        [XmlAttribute(AttributeName = "gu46_previous")]
        public string gu46_previous;

        /// <summary>
        /// Convert state to and from ReportDate
        /// </summary>
        [XmlIgnore]
        public DateTime? ReportDateProperty
        {
            // Daily totals keep the explicit day.month.year pattern, as services do.
            get => ValueConverter.StringValueToNullableDateTime(ReportDate, "dd\\.MM\\.yyyy");
            set => ReportDate = ValueConverter.NullableDateTimeToStringValue(value, "dd\\.MM\\.yyyy");
        }

        /// <summary>
        /// Convert state to and from ReportDateSum
        /// </summary>
        [XmlIgnore]
        public double? ReportDateSumProperty
        {
            get => ValueConverter.KopekStringValueToNullableDouble(ReportDateSum, ValueConverter.FormatDouble13);
            set => ReportDateSum = ValueConverter.NullableDoubleToKopekStringValue(value, ValueConverter.FormatDouble13);
        }

        /// <summary>
        /// Convert state to and from ReportDateAllSum
        /// </summary>
        [XmlIgnore]
        public double? ReportDateAllSumProperty
        {
            // The running sum is stored as its own attribute. Nothing here recomputes it from
            // ReportDateSum of earlier entries.
            get => ValueConverter.KopekStringValueToNullableDouble(ReportDateAllSum, ValueConverter.FormatDouble13);
            set => ReportDateAllSum = ValueConverter.NullableDoubleToKopekStringValue(value, ValueConverter.FormatDouble13);
        }

        /// <summary>
        /// Convert state to and from WagonCount
        /// </summary>
        [XmlIgnore]
        public int? WagonCountProperty
        {
            get => ValueConverter.StringValueToNullableInt(WagonCount);
            set => WagonCount = ValueConverter.NullableIntToStringValue(value);
        }
    }

    /// <summary>
    /// Income entity
    /// </summary>
    [Serializable]
    public class Income
    {
        /// <summary>
        /// Income code in numeric value
        /// </summary>
        [XmlAttribute(AttributeName = "code")]
        public string Code;

        /// <summary>
        /// Income sub code in numeric value
        /// </summary>
        [XmlAttribute(AttributeName = "subcode")]
        public string SubCode;

        /// <summary>
        /// Income sum in characteric value
        /// </summary>
        [XmlAttribute(AttributeName = "sum")]
        public string Sum;

        /// <summary>
        /// Income applying series for taking income, may be empty
        /// </summary>
        [XmlAttribute(AttributeName = "gu57_ser")]
        public string Gu57Ser;

        /// <summary>
        /// Income applying number for taking income, may be empty
        /// </summary>
        [XmlAttribute(AttributeName = "gu57_num")]
        public string Gu57Num;

        /// <summary>
        /// Convert state to and from Sum
        /// </summary>
        [XmlIgnore]
        public double? SumProperty
        {
            // Income sums use the same kopek conversion and format as the other money fields.
            get => ValueConverter.KopekStringValueToNullableDouble(Sum, ValueConverter.FormatDouble13);
            set => Sum = ValueConverter.NullableDoubleToKopekStringValue(value, ValueConverter.FormatDouble13);
        }
    }

    /// <summary>
    /// Agreed data of eGU46 document, wraps the approving document
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "agreed", Namespace = "uz:rwc:gu-46:1.0")]
    public class AgreedData : AbstractBaseData<EGu46, IActor>
    {
        /// <summary>
        /// signed eGU46 document
        /// </summary>
        [XmlElement(ElementName = "egu46")]
        public EGu46 ApprovingEGu46;

        /// <summary>
        /// note of document (may be empty)
        /// </summary>
        [XmlArray(ElementName = "notes")]
        [XmlArrayItem(ElementName = "note")]
        public Note[] Notes;

        /// <summary>
        /// [implement method] see @link AgreedData.Process in IActor
        /// </summary>
        /// <param name="document">document within data</param>
        /// <param name="actor">IActor context</param>
        public override void Process(EGu46 document, IActor actor)
        {
            // Non-recursive: only this level reaches the actor, and the nested ApprovingEGu46 is
            // not visited even when present.
            actor.Process(document, this);
        }

        /// <summary>
        /// [implement method] see @link AgreedData.ProcessRecur in IActor
        /// </summary>
        /// <param name="document">document within data</param>
        /// <param name="actor">IActor context</param>
        public override void ProcessRecur(EGu46 document, IActor actor)
        {
            // The outer wrapper is handed to the actor before the nested document is checked.
            // Visiting therefore runs from the outermost state inward, and the actor has already
            // seen this level when the exception below is thrown.
            actor.Process(document, this);
            // A wrapping state must carry a nested egu46 element. Without it the chain cannot
            // reach the approving body, and the call fails with an exception that callers can
            // catch as NotSupportedException.
            if (ApprovingEGu46 == null)
                throw new NotSupportedGu46Exception("Format of EGu46 not supported, missing Approving tag");

            // Recursion continues into the nested document, whose Data can again be any of the
            // three states. It stops only when an approving state is reached, so call depth grows
            // with the nesting depth of the XML.
            ApprovingEGu46.ProcessRecur(actor);
        }
    }

    /// <summary>
    /// Note entity for additional notations
    /// </summary>
    [Serializable]
    public class Note
    {
        /// <summary>
        /// Note target
        /// </summary>
        [XmlAttribute(AttributeName = "target")]
        public string Target;

        /// <summary>
        /// Note text, may be empty
        /// </summary>
        [XmlAttribute(AttributeName = "text")]
        public string Text;
    }

    /// <summary>
    /// Agreed data of eGU46 document version 1.1, wraps the approving document
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "agreed", Namespace = "uz:rwc:gu-46:1.1")]
    [System.Runtime.Serialization.DataContract]
    public class AgreedData_1_1 : AbstractBaseData<EGu46_1_1, IActor_1_1>
    {
        /// <summary>
        /// signed eGU46 document
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [XmlElement(ElementName = "egu46")]
        public EGu46_1_1 ApprovingEGu46;

        /// <summary>
        /// note of document (may be empty)
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [XmlArray(ElementName = "notes")]
        [XmlArrayItem(ElementName = "note")]
        public Note[] Notes;

        /// <summary>
        /// payer entity of agreement, may be empty
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        [XmlElement(ElementName = "payer")]
        public Payer Payer;

        /// <summary>
        /// [implement method] see @link AgreedData_1_1.Process in IActor_1_1
        /// </summary>
        /// <param name="document">document within data</param>
        /// <param name="actor">IActor context</param>
        public override void Process(EGu46_1_1 document, IActor_1_1 actor)
        {
            actor.Process(document, this);
        }

        /// <summary>
        /// [implement method] see @link AgreedData_1_1.ProcessRecur in IActor_1_1
        /// </summary>
        /// <param name="document">document within data</param>
        /// <param name="actor">IActor context</param>
        public override void ProcessRecur(EGu46_1_1 document, IActor_1_1 actor)
        {
            // Same order as the 1.0 agreed state: this level is reported to the actor first, then
            // the nested document is required and descended into.
            actor.Process(document, this);
            if (ApprovingEGu46 == null)
                throw new NotSupportedGu46Exception("Format of EGu46 not supported, missing Approving tag");

            ApprovingEGu46.ProcessRecur(actor);
        }
    }

    /// <summary>
    /// Data of document in one-side state, wraps the approving document
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "one-side", Namespace = "uz:rwc:gu-46:1.0")]
    public class OneSideData : AbstractBaseData<EGu46, IActor>
    {
        /// <summary>
        /// signed eGU46 document
        /// </summary>
        [XmlElement(ElementName = "egu46")]
        public EGu46 ApprovingEGu46;

        /// <summary>
        /// act gu23 data, may be empty
        /// </summary>
        [XmlElement(ElementName = "act_gu23")]
        public Act Act;

        /// <summary>
        /// [implement method] see @link OneSideData.Process in IActor
        /// </summary>
        /// <param name="document">document within data</param>
        /// <param name="actor">IActor context</param>
        public override void Process(EGu46 document, IActor actor)
        {
            actor.Process(document, this);
        }

        /// <summary>
        /// [implement method] see @link OneSideData.ProcessRecur in IActor
        /// </summary>
        /// <param name="document">document within data</param>
        /// <param name="actor">IActor context</param>
        public override void ProcessRecur(EGu46 document, IActor actor)
        {
            // One-side follows the same order as agreed: this level goes to the actor, then the
            // nested document must exist and is visited.
            actor.Process(document, this);
            if (ApprovingEGu46 == null)
                throw new NotSupportedGu46Exception("Format of EGu46 not supported, missing Approving tag");

            ApprovingEGu46.ProcessRecur(actor);
        }
    }

    /// <summary>
    /// Data of document in one-side state, wraps the approving document
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "one-side", Namespace = "uz:rwc:gu-46:1.1")]
    public class OneSideData_1_1 : AbstractBaseData<EGu46_1_1, IActor_1_1>
    {
        /// <summary>
        /// signed eGU46 document
        /// </summary>
        [XmlElement(ElementName = "egu46")]
        public EGu46_1_1 ApprovingEGu46;

        /// <summary>
        /// act gu23 data, may be empty
        /// </summary>
        [XmlElement(ElementName = "act_gu23")]
        public Act Act;

        /// <summary>
        /// [implement method] see @link OneSideData_1_1.Process in IActor_1_1
        /// </summary>
        /// <param name="document">document within data</param>
        /// <param name="actor">IActor context</param>
        public override void Process(EGu46_1_1 document, IActor_1_1 actor)
        {
            actor.Process(document, this);
        }

        /// <summary>
        /// [implement method] see @link OneSideData_1_1.ProcessRecur in IActor_1_1
        /// </summary>
        /// <param name="document">document within data</param>
        /// <param name="actor">IActor context</param>
        public override void ProcessRecur(EGu46_1_1 document, IActor_1_1 actor)
        {
            // Version 1.1 one-side state, same order and same exception as its 1.0 counterpart.
            actor.Process(document, this);
            if (ApprovingEGu46 == null)
                throw new NotSupportedGu46Exception("Format of EGu46 not supported, missing Approving tag");

            ApprovingEGu46.ProcessRecur(actor);
        }
    }

    /// <summary>
    /// Act gu23 entity
    /// </summary>
    [Serializable]
    public class Act
    {
        /// <summary>
        /// Act number
        /// </summary>
        [XmlAttribute(AttributeName = "num")]
        public string Num;

        /// <summary>
        /// Act date
        /// </summary>
        [XmlAttribute(AttributeName = "date")]
        public string Date;

        /// <summary>
        /// Convert state to and from Date
        /// </summary>
        [XmlIgnore]
        public DateTime? DateProperty
        {
            // The act date uses the default format, not the explicit day.month.year pattern used
            // for service dates.
            get => ValueConverter.StringValueToNullableDateTime(Date);
            set => Date = ValueConverter.NullableDateTimeToStringValue(value);
        }
    }

    /// <summary>
    /// Not public. Outside this assembly it can only be caught as NotSupportedException.
    /// </summary>
    class NotSupportedGu46Exception: NotSupportedException
    {
        public NotSupportedGu46Exception() : base() { }
        public NotSupportedGu46Exception(string message) : base(message) { }
    }
}
