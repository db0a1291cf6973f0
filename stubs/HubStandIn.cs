// Replaces the WebOffice hub (the server program behind LordaLia.WebOffice.Hub.Interfaces.IService, not in this
// code): a WCF service on this machine that checks the ticket (TicketData header, issued by the ticket server) and
// the user headers of each call, and keeps in memory the accounts, consignment documents, cover documents,
// pre-inform e-documents and transit waybills that it is given or sent. Refusals are FaultException<ErrorsFault>
// (004's SoapHubErrorHandler passes them on, by the host's config); the operations below the served ones are
// answered with the fault that the stand-in does not serve them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using LordaLia.EDocs.Data;
using LordaLia.TicketServer;
using LordaLia.TransitWaybills;
using LordaLia.UzDocuments;
using LordaLia.WCFErrorHandlers;
using LordaLia.WebOffice;
using LordaLia.WebOffice.Dom;
using LordaLia.WebOffice.Dom.Core;
using LordaLia.WebOffice.Dom.Nsi;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.WebOffice.Hub.Interfaces;
using PreInform.DocService.Interface;

namespace LordaLia.Stubs
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class HubStandIn : IService
    {
        /// <summary>The headers that the client's UserIdEndpointBehavior puts on a request.</summary>
        public const string UserHeaderNamespace = "WebOffice";

        class Account
        {
            public string AuthDataSha1;
            public string[] Rights;
        }

        readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, string> _logins = new Dictionary<string, string>();
        readonly Dictionary<string, ConsignmentDocumentData> _documents = new Dictionary<string, ConsignmentDocumentData>();
        readonly Dictionary<string, CoverDocHeader> _coverDocs = new Dictionary<string, CoverDocHeader>();
        readonly Dictionary<string, EDataInfo> _eData = new Dictionary<string, EDataInfo>();
        readonly List<PartialTW> _transitWaybills;
        ulong _revision;

        public HubStandIn(IEnumerable<PartialTW> transitWaybills)
        {
            _transitWaybills = transitWaybills == null ? new List<PartialTW>() : transitWaybills.ToList();
        }

        /// <summary>An account: the user's id, the SHA-1 that Login must bring, and the rights GetUserRights gives.</summary>
        public void AddUser(string userId, string authDataSha1, params string[] rights)
        {
            _accounts[userId] = new Account() { AuthDataSha1 = authDataSha1, Rights = rights };
        }

        /// <summary>Each call that passed the ticket check: "operation user=... version=... ticket=...".</summary>
        public event Action<string> Called = call => { };

        /// <summary>Opens the stand-in on the address (the client's HubServiceUri) with the client's binding.</summary>
        public ServiceHost Start(string address)
        {
            var binding = new WSHttpBinding(SecurityMode.Transport)
            {
                MaxReceivedMessageSize = 300000000,
                ReaderQuotas = new XmlDictionaryReaderQuotas()
                {
                    MaxDepth = 64,
                    MaxStringContentLength = 1048575,
                    MaxArrayLength = 3200000
                }
            };
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;
            return StandInHost.Open(this, typeof(IService), binding, address);
        }

        /// <summary>
        /// The user of the call: checks that the request carries a ticket of the ticket server that is current now,
        /// and takes the user from the ClientUserId header (the ticket's CUSubject without one).
        /// </summary>
        string Caller([CallerMemberName] string operation = null)
        {
            MessageHeaders headers = OperationContext.Current.IncomingMessageHeaders;
            int index = headers.FindHeader("TicketData", "TicketServer");
            if (index < 0)
            {
                throw Refusal(operation + ": the call carries no ticket");
            }
            TicketData.TicketContent ticket;
            try
            {
                ticket = TicketData.XmlDeserialize(headers.GetHeader<byte[]>(index)).Content;
            }
            catch (Exception e)
            {
                throw Refusal(operation + ": the ticket cannot be read: " + e.Message);
            }
            DateTime now = DateTime.Now;
            if (ticket == null || ticket.StartTime > now || ticket.EndTime < now)
            {
                throw Refusal(operation + ": the ticket is not current");
            }
            string user = Header(headers, "ClientUserId") ?? ticket.CUSubject;
            string version = Header(headers, "ClientVersion");
            Called(string.Format("{0} user={1} version={2} ticket={3}", operation, user, version, ticket.Id));
            return user;
        }

        static string Header(MessageHeaders headers, string name)
        {
            int index = headers.FindHeader(name, UserHeaderNamespace);
            return index < 0 ? null : headers.GetHeader<string>(index);
        }

        static FaultException<ErrorsFault> Refusal(string message)
        {
            var fault = new ErrorsFault()
            {
                Errors = new List<Error>() { new Error() { Code = 0, Severity = TraceEventType.Error, Message = message } }
            };
            return new FaultException<ErrorsFault>(fault, message);
        }

        static FaultException<ErrorsFault> NotServed([CallerMemberName] string operation = null)
        {
            return Refusal("The hub stand-in does not serve " + operation);
        }

        static T Found<T>(Dictionary<string, T> items, string id, string what) where T : class
        {
            T item;
            if (id == null || !items.TryGetValue(id, out item))
            {
                throw Refusal(what + " " + id + " not found");
            }
            return item;
        }

        #region Served operations
        public void Login(string authDataSha1)
        {
            string user = Caller();
            Account account;
            if (!_accounts.TryGetValue(user ?? "", out account) || account.AuthDataSha1 != authDataSha1)
            {
                throw Refusal("Login: wrong user or authentication data for " + user);
            }
            _logins[user] = authDataSha1;
        }

        public string[] GetUserRights()
        {
            string user = Caller();
            if (user == null || !_logins.ContainsKey(user))
            {
                throw Refusal("GetUserRights: " + user + " is not logged in");
            }
            return _accounts[user].Rights;
        }

        public ConsignmentDocumentData SaveDocument(ConsignmentDocumentData documentData)
        {
            Caller();
            if (documentData == null || documentData.Content == null)
            {
                throw Refusal("SaveDocument: the document has no content");
            }
            if (string.IsNullOrEmpty(documentData.OID))
            {
                documentData.OID = Guid.NewGuid().ToString();
            }
            else
            {
                Found(_documents, documentData.OID, "Document");
            }
            if (string.IsNullOrEmpty(documentData.StateName))
            {
                documentData.StateName = "DraftStateName";
            }
            documentData.Revision = (int)++_revision;
            _documents[documentData.OID] = documentData;
            return documentData;
        }

        public ConsignmentDocumentData GetConsignment(string oidKey)
        {
            Caller();
            return Found(_documents, oidKey, "Document");
        }

        public void DeleteConsignment(string oidKey)
        {
            Caller();
            Found(_documents, oidKey, "Document");
            _documents.Remove(oidKey);
        }

        public PagedArray<PartialConsignmentDocumentData> FindAll(DocumentQuery query)
        {
            Caller();
            IEnumerable<PartialConsignmentDocumentData> found = _documents.Values
                .OrderBy(d => d.Revision)
                .Select(d => PartialConsignmentDocumentData.Create(d))
                .Where(d => query == null || query.FieldFilter == null || query.FieldFilter.MatchFields(d));
            return new PagedArray<PartialConsignmentDocumentData>(query, found.ToList());
        }

        public ulong AddCoverDoc(CoverDoc CoverDocument)
        {
            Caller();
            if (CoverDocument == null || CoverDocument.Header == null)
            {
                throw Refusal("AddCoverDoc: the cover document has no header");
            }
            ulong id = (ulong)_coverDocs.Count + 1;
            CoverDocHeader header = CoverDocument.Header;
            header.Id = id.ToString();
            header.Revision = ++_revision;
            header.Removed = false;
            _coverDocs[header.Id] = header;
            return id;
        }

        public CoverDocHeader GetCoverDocHeader(string Id)
        {
            Caller();
            return Found(_coverDocs, Id, "Cover document");
        }

        public PagedArray<CoverDocHeader> FindAllCoverDocs(CoverDocSearchInfo SearchInfo, PagedQuery query)
        {
            Caller();
            IEnumerable<CoverDocHeader> found = _coverDocs.Values
                .Where(h => !h.Removed)
                .Where(h => SearchInfo == null || ((SearchInfo.MinRevision == null || h.Revision > SearchInfo.MinRevision)
                    && (SearchInfo.TypeCode == null || h.TypeCode == SearchInfo.TypeCode)))
                .Where(h => query == null || query.FieldFilter == null || query.FieldFilter.MatchFields(h))
                .OrderBy(h => h.Revision);
            return new PagedArray<CoverDocHeader>(query, found.ToList());
        }

        public void DeleteCoverDoc(string Id)
        {
            Caller();
            CoverDocHeader header = Found(_coverDocs, Id, "Cover document");
            header.Removed = true;
            header.Revision = ++_revision;
        }

        public EDataInfo SaveEData(EDataInfo eDataInfo)
        {
            Caller();
            if (eDataInfo == null || eDataInfo.Header == null)
            {
                throw Refusal("SaveEData: the e-document has no header");
            }
            if (string.IsNullOrEmpty(eDataInfo.Header.Id))
            {
                eDataInfo.Header.Id = Guid.NewGuid().ToString();
            }
            eDataInfo.Header.Revision = ++_revision;
            eDataInfo.Header.RevisionDate = DateTime.Now;
            _eData[eDataInfo.Header.Id] = eDataInfo;
            return eDataInfo;
        }

        public EDataInfo GetEData(EDataHeader eDataHeader)
        {
            Caller();
            return Found(_eData, eDataHeader == null ? null : eDataHeader.Id, "E-document");
        }

        public List<EDataHeader> GetEDataChanges(ulong minRevision)
        {
            Caller();
            return _eData.Values.Select(e => e.Header).Where(h => h.Revision > minRevision).OrderBy(h => h.Revision).ToList();
        }

        public PagedArray<PartialTW> GetTWChanges(ulong? min_revision)
        {
            Caller();
            return new PagedArray<PartialTW>((IndexRange)null, _transitWaybills
                .Where(tw => min_revision == null || (ulong)tw.Revision > min_revision.Value)
                .OrderBy(tw => tw.Revision).ToList());
        }
        #endregion

        #region Operations the stand-in does not serve (generated from IService)
        public SenderInfo GetSenderInfo(string FilteringEsrCode) { throw NotServed(); }
        public List<SenderInfo> GetSenders(string FilteringEsrCode, bool arrival) { throw NotServed(); }
        public List<DbClientInfo> GetListOfRecipients() { throw NotServed(); }
        public ConsignmentDocumentData GetConsignmentWithTreatment(string oidKey, string s_treatment) { throw NotServed(); }
        public ConsignmentDocumentData GetConsignmentEx(string oidKey) { throw NotServed(); }
        public ConsignmentDocumentData[] GetConsignments(string[] oids) { throw NotServed(); }
        public void SendConsignment(string oidKey) { throw NotServed(); }
        public Validation.ValidationResult CheckConsignmentForSending(string oidKey) { throw NotServed(); }
        public void SendDocument(string oidKey, byte[] signedDocument, string sendersAgentName) { throw NotServed(); }
        public void ReclaimConsignment(string oidKey) { throw NotServed(); }
        public void SaveRecievedDraft(string oid, Consignee consignee) { throw NotServed(); }
        public ConsignmentDocumentData SaveRecievedDraftDocument(string oid, Consignee consignee) { throw NotServed(); }
        public void SendRecievedDraft(string oidKey) { throw NotServed(); }
        public ConsignmentDocumentData UpdateArrivedDocument(string oidKey, byte[] signedDocument) { throw NotServed(); }
        public void SendSignedRecievedDocument(string oidKey, byte[] signedDocument) { throw NotServed(); }
        public void ReclaimRecieved(string oidKey) { throw NotServed(); }
        public byte[] GetVisualForm(string oid) { throw NotServed(); }
        public byte[] VisualizeConsignmentDocument(ConsignmentDocumentData document) { throw NotServed(); }
        public byte[] VisualizeQualeNixDocument(Byte[] data) { throw NotServed(); }
        public byte[] GetConsignmentVerify(string oidKey, string s_treatment) { throw NotServed(); }
        public RollingStockCalcType GetRollingStockCalcType(string carriage_number) { throw NotServed(); }
        public List<RollingStockCalcType> GetRollingStockCalcTypes(string[] carriage_numbers) { throw NotServed(); }
        public PagedArray<IntermodalTrain> GetNsiIntermodalTrain(PagedQuery query) { throw NotServed(); }
        public PagedArray<IntermodalTrainDate> GetNsiIntermodalTrainDate(PagedQuery query) { throw NotServed(); }
        public PagedArrayModified<WagonRepairUnit> GetNsiWagonRepairUnits(PagedQuery query) { throw NotServed(); }
        public PagedArray<Terminal> GetNsiTerminal(PagedQuery query) { throw NotServed(); }
        public ulong ReplaceCoverDoc(CoverDoc CoverDocument) { throw NotServed(); }
        public System.IO.Stream GetCoverDocData(string Id) { throw NotServed(); }
        public ulong AddCoverDocXML(string Id, string Revision, byte[] CoverDocumentXML) { throw NotServed(); }
        public ulong ReplaceCoverDocXML(string Id, string Revision, byte[] CoverDocumentXML) { throw NotServed(); }
        public System.IO.Stream GetCoverDocDataXML(string Id) { throw NotServed(); }
        public string DescribeCoverDocType(string TypeCode) { throw NotServed(); }
        public string DescribeCoverDocTypeSmgs(string TypeCode) { throw NotServed(); }
        public Page<EDocs.Data.DocState_0_1> GetFDU92Changes(ulong? min_revision) { throw NotServed(); }
        public XmlElement GetFDU92(string id) { throw NotServed(); }
        public EDocs.Data.Doc_0_1 GetFDU92_ByNumber(String registration_esr, String registration_num) { throw NotServed(); }
        public EDocs.Data.DocState_0_1 GetFDU92State(string id) { throw NotServed(); }
        public void RemarkFDU92(string id, List<EDocs.Data.Remark_0_1> remarks) { throw NotServed(); }
        public void SendFDU92(string id, byte[] signature, String payer_code = null, String payer_name = null) { throw NotServed(); }
        public void RejectFDU92(string id) { throw NotServed(); }
        public byte[] GetFDU92VisualForm(string id) { throw NotServed(); }
        public byte[] VisualizeFDU92Document(XmlElement document) { throw NotServed(); }
        public Page<EDocs.Data.DocState_0_1> GetGU46Changes(ulong? min_revision) { throw NotServed(); }
        public XmlElement GetGU46(string id) { throw NotServed(); }
        public EDocs.Data.Doc_0_1 GetGU46_ByNumber(String registration_esr, String registration_num) { throw NotServed(); }
        public EDocs.Data.DocState_0_1 GetGU46State(string id) { throw NotServed(); }
        public void RemarkGU46(string id, List<EDocs.Data.Remark_0_1> remarks) { throw NotServed(); }
        public void SendGU46(string id, byte[] signature, String payer_code = null, String payer_name = null) { throw NotServed(); }
        public void RejectGU46(string id) { throw NotServed(); }
        public byte[] GetGU46VisualForm(string id) { throw NotServed(); }
        public byte[] VisualizeGU46Document(XmlElement document) { throw NotServed(); }
        public Page<EDocs.Data.DocState_0_1> GetGU45Changes(ulong? min_revision) { throw NotServed(); }
        public XmlElement GetGU45(string id) { throw NotServed(); }
        public EDocs.Data.Doc_0_1 GetGU45_ByNumber(string registration_esr, string registration_num, string registration_date) { throw NotServed(); }
        public EDocs.Data.DocState_0_1 GetGU45State(string id) { throw NotServed(); }
        public void RemarkGU45(string id, List<EDocs.Data.Remark_0_1> remarks) { throw NotServed(); }
        public void SendGU45(string id, byte[] signature) { throw NotServed(); }
        public byte[] GetGU45VisualForm(string id) { throw NotServed(); }
        public byte[] VisualizeGU45Document(XmlElement document) { throw NotServed(); }
        public Page<EDocs.Data.DocState_0_1> GetGU23Changes(ulong? min_revision) { throw NotServed(); }
        public XmlElement GetGU23(string id) { throw NotServed(); }
        public EDocs.Data.DocState_0_1 GetGU23State(string id) { throw NotServed(); }
        public byte[] GetGU23VisualForm(string id) { throw NotServed(); }
        public byte[] VisualizeGU23Document(XmlElement document) { throw NotServed(); }
        public MonthPlan.Permissions MonthPlanLogin(string month_code) { throw NotServed(); }
        public MonthPlan.Permissions MonthPlanLogin_ExtIdentification(string month_code, string login, string passw) { throw NotServed(); }
        public List<string> GetMPWorkMonths() { throw NotServed(); }
        public Dictionary<string, string> GetOrderSearchParams() { throw NotServed(); }
        public List<string> GetOrders(int page_num) { throw NotServed(); }
        public MonthPlan.Data.Order GetOrder(string id) { throw NotServed(); }
        public PreInform.DocService.Interface.EDataHeader AddEDataToCoverDoc(PreInform.DocService.Interface.EDataHeader eDataHeader, LordaLia.WebOffice.CoverDocHeader coverDocHeader) { throw NotServed(); }
        public PreInform.DocService.Interface.EDataHeader RemoveEDataFromCoverDoc(PreInform.DocService.Interface.EDataHeader eDataHeader, LordaLia.WebOffice.CoverDocHeader coverDocHeader) { throw NotServed(); }
        public PreInform.DocService.Interface.PiPackageHeader AddEDataToPiPackage(PreInform.DocService.Interface.EDataHeader eDataHeader, PreInform.DocService.Interface.PiPackageHeader piPackageHeader) { throw NotServed(); }
        public PreInform.DocService.Interface.PiPackageHeader RemoveEDataFromPiPackage(PreInform.DocService.Interface.EDataHeader eDataHeader, PreInform.DocService.Interface.PiPackageHeader piPackageHeader) { throw NotServed(); }
        public List<PreInform.DocService.Interface.EDataInfo> GetEDataForCoverDoc(long coverDocId) { throw NotServed(); }
        public List<PreInform.DocService.Interface.PiPackageHeader> GetPiPackageChanges(ulong minRevision) { throw NotServed(); }
        public PreInform.DocService.Interface.PiPackageInfo GetPiPackage(PreInform.DocService.Interface.PiPackageHeader piPackageHeader) { throw NotServed(); }
        public PreInform.DocService.Interface.PiPackageHeader SendPiPackage(PreInform.DocService.Interface.PiPackageHeader piPackageHeader) { throw NotServed(); }
        public List<DispatchInfo> Planning_GetDispatchInfo(string departure_esr, string arrival_esr) { throw NotServed(); }
        public List<ReqsInfo> FRD_GetReqsInfo(string workKindInfoCode, string departure_esr, string arrival_esr) { throw NotServed(); }
        public UzDoc_CoverDoc_RetID UzDoc_AddCoverDoc(string contract_id, string adsId, string parent_id, UzDoc_CoverDocInfo coverDocInfo, string parent_doc_type) { throw NotServed(); }
        public System.IO.Stream UzDoc_GetCoverDoc(string doc_id, string parent_doc_type) { throw NotServed(); }
        public void UzDoc_DelCoverDoc(string contract_id, string adsId, string parent_id, UzDoc_CoverDocInfo coverDocInfo, string parent_doc_type) { throw NotServed(); }
        public string UzDoc_GetCoverDocForSign(string doc_id, string parent_doc_type) { throw NotServed(); }
        public UzDoc_CoverDocInfo UzDoc_SaveCoverDocSigned(string contract_id, string adsId, string parent_id, UzDoc_CoverDocInfo coverDocInfo, string parent_doc_type) { throw NotServed(); }
        public PagedArray<PCM_PermissionHeader> PCM_GetGrantedPermissionsChanges(Int32 start, Int32 count, ulong? min_revision) { throw NotServed(); }
        public PagedArray<PCM_PermissionHeader> PCM_GetObtainedPermissionsChanges(Int32 start, Int32 count, ulong? min_revision) { throw NotServed(); }
        public PagedArray<PCM_RollingStockOwner> PCM_GetNsiRSOwner(PagedQuery query) { throw NotServed(); }
        public PagedArray<PCM_Track> PCM_GetNsiTrack(PagedQuery query) { throw NotServed(); }
        public List<ProviderInfo> PCM_GetPayerCodeList() { throw NotServed(); }
        public List<PCM_Auction> PCM_GetAuctionList() { throw NotServed(); }
        public PCM_Services PCM_GetServices() { throw NotServed(); }
        public RecipientInfo PCM_GetRecipientInfo(string edrpou) { throw NotServed(); }
        public PCM_Permission PCM_GetPermission(string permissionId) { throw NotServed(); }
        public string PCM_GetPermissionForSign(string permissionId) { throw NotServed(); }
        public void PCM_SavePermission(PCM_Permission permission) { throw NotServed(); }
        public string PCM_SavePermissionCancel(PCM_PermissionHeader permissionHeader) { throw NotServed(); }
        public void PCM_SavePermissionSigned(string permissionId, SignerInfo signer, string dataBase64, string signatureBase64) { throw NotServed(); }
        public void PCM_DelPermission(string permissionId) { throw NotServed(); }
        public string PCM_PrintPermission(string permissionId) { throw NotServed(); }
        public List<WL_RollingStock> WL_GetKRSList() { throw NotServed(); }
        public List<WL_CountryInfo> WL_GetCountryWL3List() { throw NotServed(); }
        public List<WL_OwnerInfo> WL_GetRSOwnerWL3List() { throw NotServed(); }
        public PagedArray<WL_Header> WL_GetChanges(int reestr_type, Int32 start, Int32 count, ulong? min_revision) { throw NotServed(); }
        public eWLCFDInfo UzDoc_WL_Create(string docTypeId) { throw NotServed(); }
        public eWLCFDInfo UzDoc_WL_Get(string id) { throw NotServed(); }
        public void UzDoc_WL_SaveChanges(eWLCFDInfo eInfo) { throw NotServed(); }
        public string UzDoc_WL_GetForSign(string id) { throw NotServed(); }
        public eWLCFDInfo UzDoc_WL_SaveSigned(string id, SignerInfo signer, string dataBase64, string signatureBase64) { throw NotServed(); }
        public void UzDoc_WL_DelSignature(string id) { throw NotServed(); }
        public string UzDoc_WL_Print(string id) { throw NotServed(); }
        public string UzDoc_WL_Preview(eWLCFDInfo eInfo) { throw NotServed(); }
        public void UzDoc_WL_Del(string id) { throw NotServed(); }
        public List<RA_Header_Doc> RA_GetShippingDoc(string departure_esr, string sender_edrpou, string arrival_esr, string recipient_edrpou, string doc_number, string wag_number, string readdressing_property) { throw NotServed(); }
        public List<UzDoc_Manager> RA_GetAddresseeList(string dn_code, string rw_code) { throw NotServed(); }
        public PagedArray<RA_Header> RA_GetChanges(Int32 start, Int32 count, ulong? min_revision) { throw NotServed(); }
        public eRACFDInfo UzDoc_RA_Create(string docTypeId, string raId) { throw NotServed(); }
        public eRACFDInfo UzDoc_RA_Get(string id) { throw NotServed(); }
        public void UzDoc_RA_SaveChanges(eRACFDInfo eInfo) { throw NotServed(); }
        public string UzDoc_RA_GetForSign(string id) { throw NotServed(); }
        public eRACFDInfo UzDoc_RA_SaveSigned(string id, SignerInfo signer, string dataBase64, string signatureBase64) { throw NotServed(); }
        public void UzDoc_RA_DelSignature(string id) { throw NotServed(); }
        public string UzDoc_RA_Print(string id) { throw NotServed(); }
        public string UzDoc_RA_Preview(eRACFDInfo eInfo) { throw NotServed(); }
        public void UzDoc_RA_Del(string id) { throw NotServed(); }
        public PagedArray<AN_Header> AN_GetChanges(Int32 start, Int32 count, ulong? min_revision) { throw NotServed(); }
        public string UzDoc_AN_Print(string id) { throw NotServed(); }
        public PagedArray<EO_NsiLoadInfo> EO_GetNsiLoads(PagedQuery query) { throw NotServed(); }
        public PagedArray<CFD_ActHeader> CFD_GetActChanges(string doc_type, Int32 start, Int32 count, ulong? min_revision) { throw NotServed(); }
        public ClientInfo CFD_GetActClientManagers(string id) { throw NotServed(); }
        public void CFD_SaveActClientManagers(string id, ClientInfo clientChanges) { throw NotServed(); }
        public string CFD_Print(string id, ClientInfo clientChanges) { throw NotServed(); }
        public string CFD_GetForSign(string id, ClientInfo clientChanges) { throw NotServed(); }
        public CFD_ActHeader CFD_SaveSigned(string id, SignerInfo signer, string dataBase64, string signatureBase64, ClientInfo clientChanges) { throw NotServed(); }
        public CFD_ActHeader CFD_DelClientSignature(string id) { throw NotServed(); }
        #endregion
    }
}
