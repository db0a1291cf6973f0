using System;
using System.Linq;
using System.Runtime.Serialization;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice.Dom.Nsi
{
    /// <summary>
    /// Reduced form of SenderInfo that carries only Edrpou and BusinessUnitNum.
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class SenderInfoShort
    {
        private string _Edrpou;

        private string _BusinessUnitNum;

        [DataMember]
        public string Edrpou { get { return _Edrpou; } set { _Edrpou = value; } }

        [DataMember]
        public string BusinessUnitNum { get { return _BusinessUnitNum; } set { _BusinessUnitNum = value; } }
    }

    /// <summary>
    /// Container for information about sender (ЄДРПОУ)
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class SenderInfo
    {
        private string _Name;

        private string _RussianName;

        private string _Edrpou;

        private string _BusinessUnitNum;

        private string _Address;

        private string _RussianAddress;

        /// <summary>
        /// Indicates whether the sender is expeditor (true) or client (false)
        /// </summary>
        public bool IsExpeditor { get; set; }

        /// <summary>
        /// Sender's name
        /// </summary>
        [DataMember]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        /// <summary>
        /// Sender's russian name
        /// </summary>
        [DataMember]
        public string RussianName
        {
            get
            {
                return _RussianName;
            }
            set
            {
                _RussianName = value;
            }
        }

        /// <summary>
        /// Sender's ЄДРПОУ
        /// </summary>
        [DataMember]
        public string Edrpou
        {
            get
            {
                return _Edrpou;
            }
            set
            {
                _Edrpou = value;
            }
        }

        /// <summary>
        /// Sender's branch number
        /// </summary>
        [DataMember]
        public string BusinessUnitNum
        {
            get
            {
                return _BusinessUnitNum;
            }
            set
            {
                _BusinessUnitNum = value;
            }
        }

        /// <summary>
        /// Sender's address
        /// </summary>
        [DataMember]
        public string Address
        {
            get
            {
                return _Address;
            }
            set
            {
                _Address = value;
            }
        }

        /// <summary>
        /// Sender's russian address
        /// </summary>
        [DataMember]
        public string RussianAddress
        {
            get
            {
                return _RussianAddress;
            }
            set
            {
                _RussianAddress = value;
            }
        }

        /// <summary>
        /// Client may select codes for digital signing.
        /// </summary>
        [DataMember]
        public bool CanSendSigned { get; set; }

        /// <summary>
        /// Client may select codes for digital signing.
        /// </summary>
        [DataMember]
        public bool CanSendSignedRZD { get; set; }

        /// <summary>
        /// Client may select codes for digital signing.
        /// </summary>
        [DataMember]
        public bool CanSendSignedBZD { get; set; }

        /// <summary>
        /// Sender codes denotes which stations user may select for creating document using this sender.
        /// </summary>
        [DataMember]
        public WebSenderCodeInfo[] SenderCodeInfos
        {
            // Rebuilt from TransportContracts on every read, giving a new array each time.
            // Contracts with a null SenderCodeInfos list are skipped. Codes keep contract order
            // and are not de-duplicated, so a code listed in two contracts appears twice.
            get
            {
                // A null TransportContracts gives an empty array, never null.
                if (TransportContracts == null) return new WebSenderCodeInfo[0];
                return TransportContracts
                    .Where(contract => contract.SenderCodeInfos != null)
                    .SelectMany
                    (
                        contract => contract.SenderCodeInfos, 
                        (contract, code) => MakeWebSenderCodeInfo(code)
                    )
                    .ToArray();
            }
            // The empty setter lets the computed property stay a DataMember; values sent in are
            // discarded.
            set { }
        }

        /// <summary>
        /// Area must be non-null on every code, otherwise Area.Name throws NullReferenceException.
        /// The three signing flags are copied as they are.
        /// </summary>
        private static WebSenderCodeInfo MakeWebSenderCodeInfo(SenderCodeInfo codeInfo)
        {
            return new WebSenderCodeInfo
            {
                Area = codeInfo.Area.Name,
                Code = codeInfo.Code,
                canSendSigned = codeInfo.canSendSigned,
                canSendSignedRZD = codeInfo.canSendSignedRZD,
                canSendSignedBZD = codeInfo.canSendSignedBZD
            };
        }

        /// <summary>
        /// Payer codes denote which payer codes (and bank details mainly) may be selected by user when document is created using this sender.
        /// </summary>
        [DataMember]
        public WebPayerCodeInfo[] PayerCodeInfos
        {
            // Same rules as SenderCodeInfos: recomputed per read, empty when TransportContracts is
            // null, null lists skipped, duplicates kept.
            get
            {
                if (TransportContracts == null) return new WebPayerCodeInfo[0];
                return TransportContracts
                    .Where(contract => contract.PayerCodeInfos != null)
                    .SelectMany
                    (
                        contract => contract.PayerCodeInfos,
                        (contract, code) => MakeWebPayerInfo(code)
                    )
                    .ToArray();
            }
            // Discards incoming values, as the SenderCodeInfos setter does.
            set { }
        }

        /// <summary>
        /// TransitPayer codes denote which payer codes is possible to use as transit codes. 
        /// As thete ware all codes that are used in agreements without setting a start and ending stations.
        /// </summary>
        [DataMember]
        public WebPayerCodeInfo[] TransitPayerCodeInfos
        {
            // Reads only TransitPayerCodeInfos of each contract, under the same rules as
            // PayerCodeInfos.
            get
            {
                if (TransportContracts == null) return new WebPayerCodeInfo[0];
                return TransportContracts
                    .Where(contract => contract.TransitPayerCodeInfos != null)
                    .SelectMany
                    (
                        contract => contract.TransitPayerCodeInfos,
                        (contract, code) => MakeWebPayerInfo(code)
                    )
                    .ToArray();
            }
            set { }
        }

        /// <summary>
        /// The complex property denotes which payer codes is possible to use as transit codes or in receiver such as: start, ending, railway, transit, etc. 
        /// </summary>
        [DataMember]
        public WebPayerCodeInfo[] AllPayerCodeInfos
        {
            // Payer codes of all contracts come first, then transit codes of all contracts.
            // Example: contracts A (2 payer, 1 transit) and B (1 payer) give A's two, then B's
            // one, then A's transit entry. A code present in both lists appears twice.
            get
            {
                // A null TransportContracts yields an empty array before either list is read.
                if (TransportContracts == null) return new WebPayerCodeInfo[0];
                return TransportContracts
                    .Where(contract => contract.PayerCodeInfos != null)
                    .SelectMany
                    (
                        contract => contract.PayerCodeInfos,
                        (contract, code) => MakeWebPayerInfo(code)
                    )
                    .Concat
                    (
                        TransportContracts
                        .Where(contract => contract.TransitPayerCodeInfos != null)
                        .SelectMany
                        (
                            contract => contract.TransitPayerCodeInfos,
                            (contract, code) => MakeWebPayerInfo(code)
                        )
                    )
                    .ToArray();
            }
            set { }
        }

        /// <summary>
        /// Area is required, as in MakeWebSenderCodeInfo. Account is optional; without it, Account,
        /// Mfo and the bank names stay null.
        /// </summary>
        private static WebPayerCodeInfo MakeWebPayerInfo(PayerCodeInfo codeInfo)
        {
            var result = new WebPayerCodeInfo
            {
                Area = codeInfo.Area.Name,
                PayerCode = codeInfo.PayerCode,
                AgreementId = codeInfo.AgreementId
            };
            // A payer code without bank details still appears in the lists, only with null bank
            // fields.
            if (codeInfo.Account != null)
            {
                result.Account = codeInfo.Account.Account;
                result.BankCityName = codeInfo.Account.BankCityName;
                result.BankFilialName = codeInfo.Account.BankFilialName;
                result.Mfo = codeInfo.Account.Mfo;
            }
            return result;
        }

        /// <summary>
        /// Bank account for documents from this sender.
        /// </summary>
        [DataMember]
        public BankAccountInfo[] BankAccounts { get; set; }

        [DataMember]
        public bool IsSenderOfFerrousScrap { get; set; }

        /// <summary>
        /// Sole source of the four computed code arrays above; replacing it changes what they
        /// return on the next read. Elements must be non-null, since every computed array
        /// dereferences each one.
        /// </summary>
        [DataMember]
        public TransportContract[] TransportContracts { get; set; }
    }

    /// <summary>
    /// Code containing information for a sender which may be selected by user for creation a document.
    /// </summary>
    [Serializable]
    [DataContract]
    public class WebSenderCodeInfo
    {
        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Area { get; set; }

        /// <summary>
        /// The lower-case names are the serialized member names, since DataMember sets no Name;
        /// renaming alters the contract.
        /// </summary>
        [DataMember]
        public bool canSendSigned { get; set; }

        [DataMember]
        public bool canSendSignedRZD { get; set; }

        [DataMember]
        public bool canSendSignedBZD { get; set; }
    }

    /// <summary>
    /// Extended payer code for a sender or transit codes usage.
    /// </summary>
    [Serializable]
    [DataContract]
    public class WebPayerCodeInfo
    {
        private string _PayerCode;

        private string _AgreementId;

        private string _Area;

        private string _Account;

        private string _Mfo;

        private string _BankFilialName;

        private string _BankCityName;

        /// <summary>
        /// Российский код плательщика.
        /// </summary>
        [DataMember]
        public string PayerCode
        {
            get
            {
                return _PayerCode;
            }
            set
            {
                _PayerCode = value;
            }
        }

        /// <summary>
        /// ID договора, по которому принимается к перевозке груз, предъявленный по накладной.
        /// </summary>
        [DataMember]
        public string AgreementId
        {
            get
            {
                return _AgreementId;
            }
            set
            {
                _AgreementId = value;
            }
        }

        /// <summary>
        /// Наименование ЖД.
        /// </summary>
        [DataMember]
        public string Area
        {
            get
            {
                return _Area;
            }
            set
            {
                _Area = value;
            }
        }

        /// <summary>
        /// Номер счета получателя средств.
        /// </summary>
        [DataMember]
        public string Account
        {
            get
            {
                return _Account;
            }
            set
            {
                _Account = value;
            }
        }

        /// <summary>
        /// МФО банка, в котором открыт счет получателя средств.
        /// </summary>
        [DataMember]
        public string Mfo
        {
            get
            {
                return _Mfo;
            }
            set
            {
                _Mfo = value;
            }
        }

        /// <summary>
        /// Наименование филиала банка.
        /// </summary>
        [DataMember]
        public string BankFilialName
        {
            get
            {
                return _BankFilialName;
            }
            set
            {
                _BankFilialName = value;
            }
        }

        /// <summary>
        /// Наименование города банка.
        /// </summary>
        [DataMember]
        public string BankCityName
        {
            get
            {
                return _BankCityName;
            }
            set
            {
                _BankCityName = value;
            }
        }
    }

    /// <summary>
    /// Bank account info for a sender.
    /// </summary>
    [Serializable]
    [DataContract]
    public class BankAccountInfo
    {
        private string _Id;

        private string _Account;

        private string _Mfo;

        private string _BankFilialName;

        private string _BankCityName;

        private string _BankFilialRussianName;

        private string _BankCityRussianName;

        /// <summary>
        /// Neither ClientId nor Id carries DataMember, so DataContract serialization leaves both
        /// out.
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Идентификатор контракта или договора, в соответствии с которым принимается к перевозке груз, предъявленный по накладной.
        /// </summary>
        public string Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
            }
        }

        /// <summary>
        /// Номер счета получателя средств.
        /// </summary>
        [DataMember]
        public string Account
        {
            get
            {
                return _Account;
            }
            set
            {
                _Account = value;
            }
        }

        /// <summary>
        /// МФО банка, в котором открыт счет получателя средств.
        /// </summary>
        [DataMember]
        public string Mfo
        {
            get
            {
                return _Mfo;
            }
            set
            {
                _Mfo = value;
            }
        }

        /// <summary>
        /// Наименование филиала банка.
        /// </summary>
        [DataMember]
        public string BankFilialName
        {
            get
            {
                return _BankFilialName;
            }
            set
            {
                _BankFilialName = value;
            }
        }

        /// <summary>
        /// Наименование города банка.
        /// </summary>
        [DataMember]
        public string BankCityName
        {
            get
            {
                return _BankCityName;
            }
            set
            {
                _BankCityName = value;
            }
        }

        /// <summary>
        /// Российское наименование филиала банка.
        /// </summary>
        [DataMember]
        public string BankFilialRussianName
        {
            get
            {
                return _BankFilialRussianName;
            }
            set
            {
                _BankFilialRussianName = value;
            }
        }

        /// <summary>
        /// Российское наименование города банка.
        /// </summary>
        [DataMember]
        public string BankCityRussianName
        {
            get
            {
                return _BankCityRussianName;
            }
            set
            {
                _BankCityRussianName = value;
            }
        }
    }

    /// <summary>
    /// Contains bank and contract details as well as payer code itself. Wraps Payers_Accounts table.
    /// </summary>
    public class PayerCodeInfo
    {
        /// <summary>
        /// Payer code
        /// </summary>
        [DataMember]
        public string PayerCode { get; set; }

        /// <summary>
        /// Agreement ID
        /// </summary>
        [DataMember]
        public string AgreementId { get; set; }

        /// <summary>
        /// Account details
        /// </summary>
        [DataMember]
        public BankAccountInfo Account { get; set; }

        /// <summary>
        /// Area to which payer code is assigned
        /// </summary>
        [DataMember]
        public Area Area { get; set; }
    }

    /// <summary>
    /// Contains sender code and area to which that code is assigned. Wraps Senders_Areas table.
    /// </summary>
    public class SenderCodeInfo
    {
        /// <summary>
        /// Sender code
        /// </summary>
        [DataMember]
        public string Code { get; set; }

        /// <summary>
        /// Must be set, because the conversion to WebSenderCodeInfo reads Area.Name.
        /// </summary>
        [DataMember]
        public Area Area { get; set; }

        /// <summary>
        /// The three flags are copied unchanged into WebSenderCodeInfo by MakeWebSenderCodeInfo.
        /// </summary>
        [DataMember]
        public bool canSendSigned { get; set; }

        [DataMember]
        public bool canSendSignedRZD { get; set; }

        [DataMember]
        public bool canSendSignedBZD { get; set; }
    }

    /// <summary>
    /// Contains area information. Wraps Areas table.
    /// </summary>
    public class Area
    {
        /// <summary>
        /// Area code
        /// </summary>
        [DataMember]
        public string Code { get; set; }

        /// <summary>
        /// Area name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Railway { get; set; }

        [DataMember]
        public string Road { get; set; }

        [DataMember]
        public string Direction { get; set; }

        [DataMember]
        public string Station { get; set; }

        /// <summary>
        /// TypeArea ignores Stations. It returns EnumerationStations when all five single-value
        /// fields are null or empty.
        /// </summary>
        [DataMember]
        public string[] Stations { get; set; }

        [DataMember]
        public string TehPd { get; set; }

        /// <summary>
        /// The first non-empty field wins, in the order Railway, Road, Direction, Station, TehPd.
        /// Example: Road "X" with Station "Y" gives Road. Computed on each read and not a
        /// DataMember.
        /// </summary>
        public ETypeArea TypeArea
        {
            get
            {
                // IsNullOrEmpty treats "" like null, so an empty Railway falls through to Road.
                if (string.IsNullOrEmpty(Railway))
                {
                    if (string.IsNullOrEmpty(Road))
                    {
                        if (string.IsNullOrEmpty(Direction))
                        {
                            if (string.IsNullOrEmpty(Station))
                            {
                                if (string.IsNullOrEmpty(TehPd))
                                {
                                    return ETypeArea.EnumerationStations;
                                }
                                else return ETypeArea.TehPd;
                            }
                            else return ETypeArea.Station;
                        }
                        else return ETypeArea.Direction;
                    }
                    else return ETypeArea.Road;
                }
                else return ETypeArea.Railway;
            }
        }

        /// <summary>
        /// Returns an empty string, never null, when Name is unset.
        /// </summary>
        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}
