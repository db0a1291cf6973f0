/*
 * Declares the WCF service contract the client calls: one flat set of request-reply operations
 * over consignments, FDU92, GU46, GU45 and GU23 records, month plans, cover documents, permissions
 * and other document groups, mostly addressed by string ids. Every operation declared here lists
 * ErrorsFault as its fault contract, so service errors reach callers as typed faults. Several
 * groups share one shape: a change feed paged by start, count and an optional min_revision, a
 * fetch by id, a string for signing, a save of the signature, then print and delete.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml;
using LordaLia.EDocs.Data;
using LordaLia.UzDocuments;
using LordaLia.WCFErrorHandlers;
using LordaLia.WebOffice.Dom;
using LordaLia.WebOffice.Dom.Core;
using LordaLia.WebOffice.Dom.Nsi;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.TransitWaybills;
using PreInform.DocService.Interface;

namespace LordaLia.WebOffice.Hub.Interfaces
{
    /// <summary>
    /// The WebOffice hub: the operations the Client forwards to it. Cover documents, the pre-inform hub
    /// and the transit waybill changes are the contracts of their own services.
    /// </summary>
    [ServiceContract]
    public interface IService : ICoverDocsService, IPiHubService, ITWService
    {
        /// <summary>
        /// Takes a single string named authDataSha1 and returns nothing; being request-reply, it
        /// still waits for the service, so a failed login arrives as an ErrorsFault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void Login(string authDataSha1);

        /// <summary>
        /// Returns plain strings, so callers match them as text rather than typed values.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        string[] GetUserRights();

        /// <summary>
        /// GetSenderInfo returns one SenderInfo for a FilteringEsrCode string, while GetSenders
        /// takes the same string plus a bool and returns a list.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        SenderInfo GetSenderInfo(string FilteringEsrCode);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<SenderInfo> GetSenders(string FilteringEsrCode, bool arrival);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<DbClientInfo> GetListOfRecipients();

        /// <summary>
        /// Returns PartialConsignmentDocumentData items inside a PagedArray, not full
        /// ConsignmentDocumentData; callers fetch full documents with the operations that follow.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PagedArray<PartialConsignmentDocumentData> FindAll(DocumentQuery query);

        /// <summary>
        /// Four ways to fetch consignments: by oidKey, by oidKey with a treatment string, the Ex
        /// form by oidKey, and a batch by an array of oids; all return ConsignmentDocumentData.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        ConsignmentDocumentData GetConsignment(string oidKey);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        ConsignmentDocumentData GetConsignmentWithTreatment(string oidKey, string s_treatment);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        ConsignmentDocumentData GetConsignmentEx(string oidKey);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        ConsignmentDocumentData[] GetConsignments(string[] oids);

        /// <summary>
        /// The argument is sent by value, so any change the service makes reaches the caller only
        /// through the returned object.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        ConsignmentDocumentData SaveDocument(ConsignmentDocumentData documentData);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void DeleteConsignment(string oidKey);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void SendConsignment(string oidKey);

        /// <summary>
        /// Returns a Validation.ValidationResult for an oidKey; SendConsignment takes the same key
        /// and returns nothing.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        Validation.ValidationResult CheckConsignmentForSending(string oidKey);

        /// <summary>
        /// Takes the signed document as a byte array together with a string sendersAgentName.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void SendDocument(string oidKey, byte[] signedDocument, string sendersAgentName);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void ReclaimConsignment(string oidKey);

        /// <summary>
        /// SaveRecievedDraft and SaveRecievedDraftDocument take the same oid and Consignee; only
        /// the second returns the resulting ConsignmentDocumentData.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void SaveRecievedDraft(string oid, Consignee consignee);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        ConsignmentDocumentData SaveRecievedDraftDocument(string oid, Consignee consignee);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void SendRecievedDraft(string oidKey);

        /// <summary>
        /// Returns a ConsignmentDocumentData for the oidKey and signed bytes, while
        /// SendSignedRecievedDocument takes the same inputs and returns nothing.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        ConsignmentDocumentData UpdateArrivedDocument(string oidKey, byte[] signedDocument);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void SendSignedRecievedDocument(string oidKey, byte[] signedDocument);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void ReclaimRecieved(string oidKey);

        /// <summary>
        /// Visual forms come back as raw byte arrays: GetVisualForm by oid,
        /// VisualizeConsignmentDocument from a whole document sent by value,
        /// VisualizeQualeNixDocument from bytes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        byte[] GetVisualForm(string oid);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        byte[] VisualizeConsignmentDocument(ConsignmentDocumentData document);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        byte[] VisualizeQualeNixDocument(Byte[] data);

        /// <summary>
        /// Also returns bytes, keyed by oidKey plus the same s_treatment string that
        /// GetConsignmentWithTreatment takes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        byte[] GetConsignmentVerify(string oidKey, string s_treatment);

        /// <summary>
        /// The plural form takes an array of carriage numbers and returns a List, so one call can
        /// replace many single lookups.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        RollingStockCalcType GetRollingStockCalcType(string carriage_number);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<RollingStockCalcType> GetRollingStockCalcTypes(string[] carriage_numbers);

        /// <summary>
        /// Reference data lookups each take a PagedQuery and return one page of results.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PagedArray<IntermodalTrain> GetNsiIntermodalTrain(PagedQuery query);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PagedArray<IntermodalTrainDate> GetNsiIntermodalTrainDate(PagedQuery query);

        /// <summary>
        /// Returns PagedArrayModified rather than the PagedArray of the neighbouring lookups.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PagedArrayModified<WagonRepairUnit> GetNsiWagonRepairUnits(PagedQuery query);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PagedArray<Terminal> GetNsiTerminal(PagedQuery query);

        /// <summary>
        /// The FDU92 group returns the document as an untyped XmlElement, its state and number
        /// lookup as EDocs.Data types, and its changes as a Page of DocState_0_1; min_revision is
        /// nullable, so null is a valid argument.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        Page<EDocs.Data.DocState_0_1> GetFDU92Changes(ulong? min_revision);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        XmlElement GetFDU92(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        EDocs.Data.Doc_0_1 GetFDU92_ByNumber(String registration_esr, String registration_num);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        EDocs.Data.DocState_0_1 GetFDU92State(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void RemarkFDU92(string id, List<EDocs.Data.Remark_0_1> remarks);

        /// <summary>
        /// payer_code and payer_name default to null only for C# callers compiling against this
        /// interface; the defaults are not carried in the service description.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void SendFDU92(string id, byte[] signature, String payer_code = null, String payer_name = null);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void RejectFDU92(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        byte[] GetFDU92VisualForm(string id);

        /// <summary>
        /// The document to visualize is sent as an XmlElement, the same form GetFDU92 returns.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        byte[] VisualizeFDU92Document(XmlElement document);

        /// <summary>
        /// GU46 repeats the FDU92 operations name for name with the same parameter and return
        /// types.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        Page<EDocs.Data.DocState_0_1> GetGU46Changes(ulong? min_revision);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        XmlElement GetGU46(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        EDocs.Data.Doc_0_1 GetGU46_ByNumber(String registration_esr, String registration_num);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        EDocs.Data.DocState_0_1 GetGU46State(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void RemarkGU46(string id, List<EDocs.Data.Remark_0_1> remarks);

        /// <summary>
        /// Same optional payer arguments as SendFDU92, with the same compile-time defaults.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void SendGU46(string id, byte[] signature, String payer_code = null, String payer_name = null);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void RejectGU46(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        byte[] GetGU46VisualForm(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        byte[] VisualizeGU46Document(XmlElement document);

        /// <summary>
        /// GU45 differs from FDU92 and GU46: its number lookup also takes registration_date,
        /// SendGU45 has no payer arguments, and no reject operation is declared.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        Page<EDocs.Data.DocState_0_1> GetGU45Changes(ulong? min_revision);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        XmlElement GetGU45(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        EDocs.Data.Doc_0_1 GetGU45_ByNumber(string registration_esr, string registration_num, string registration_date);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        EDocs.Data.DocState_0_1 GetGU45State(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void RemarkGU45(string id, List<EDocs.Data.Remark_0_1> remarks);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void SendGU45(string id, byte[] signature);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        byte[] GetGU45VisualForm(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        byte[] VisualizeGU45Document(XmlElement document);

        /// <summary>
        /// GU23 declares only change feed, fetch, state and visual operations: no number lookup,
        /// remark, send or reject.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        Page<EDocs.Data.DocState_0_1> GetGU23Changes(ulong? min_revision);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        XmlElement GetGU23(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        EDocs.Data.DocState_0_1 GetGU23State(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        byte[] GetGU23VisualForm(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        byte[] VisualizeGU23Document(XmlElement document);

        /// <summary>
        /// Both forms return MonthPlan.Permissions for a month_code;
        /// MonthPlanLogin_ExtIdentification also takes login and passw strings.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        MonthPlan.Permissions MonthPlanLogin(string month_code);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        MonthPlan.Permissions MonthPlanLogin_ExtIdentification(string month_code, string login, string passw);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<string> GetMPWorkMonths();

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        Dictionary<string, string> GetOrderSearchParams();

        /// <summary>
        /// Returns a list of strings for page_num; GetOrder takes a string id and returns one
        /// MonthPlan.Data.Order.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<string> GetOrders(int page_num);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        MonthPlan.Data.Order GetOrder(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<DispatchInfo> Planning_GetDispatchInfo(string departure_esr, string arrival_esr);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<ReqsInfo> FRD_GetReqsInfo(string workKindInfoCode, string departure_esr, string arrival_esr);

        /// <summary>
        /// Add, delete and save-signed take the same five arguments, contract_id, adsId, parent_id,
        /// the info and parent_doc_type; fetch and for-sign take doc_id and parent_doc_type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        UzDoc_CoverDoc_RetID UzDoc_AddCoverDoc(string contract_id, string adsId, string parent_id, UzDoc_CoverDocInfo coverDocInfo, string parent_doc_type);

        /// <summary>
        /// Returns a Stream, so the caller reads it and then closes it.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        System.IO.Stream UzDoc_GetCoverDoc(string doc_id, string parent_doc_type);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void UzDoc_DelCoverDoc(string contract_id, string adsId, string parent_id, UzDoc_CoverDocInfo coverDocInfo, string parent_doc_type);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        string UzDoc_GetCoverDocForSign(string doc_id, string parent_doc_type);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        UzDoc_CoverDocInfo UzDoc_SaveCoverDocSigned(string contract_id, string adsId, string parent_id, UzDoc_CoverDocInfo coverDocInfo, string parent_doc_type);

        /// <summary>
        /// Permission changes come as PagedArray slices chosen by start and count with an optional
        /// min_revision; granted and obtained lists are separate operations of the same shape.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PagedArray<PCM_PermissionHeader> PCM_GetGrantedPermissionsChanges(Int32 start, Int32 count, ulong? min_revision);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PagedArray<PCM_PermissionHeader> PCM_GetObtainedPermissionsChanges(Int32 start, Int32 count, ulong? min_revision);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PagedArray<PCM_RollingStockOwner> PCM_GetNsiRSOwner(PagedQuery query);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PagedArray<PCM_Track> PCM_GetNsiTrack(PagedQuery query);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<ProviderInfo> PCM_GetPayerCodeList();

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<PCM_Auction> PCM_GetAuctionList();

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PCM_Services PCM_GetServices();

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        RecipientInfo PCM_GetRecipientInfo(string edrpou);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PCM_Permission PCM_GetPermission(string permissionId);

        /// <summary>
        /// Returns a string for a permission id; PCM_SavePermissionSigned takes the same id with a
        /// SignerInfo and two strings named dataBase64 and signatureBase64.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        string PCM_GetPermissionForSign(string permissionId);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void PCM_SavePermission(PCM_Permission permission);

        /// <summary>
        /// Unlike PCM_SavePermission, this takes only a PCM_PermissionHeader and returns a string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        string PCM_SavePermissionCancel(PCM_PermissionHeader permissionHeader);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void PCM_SavePermissionSigned(string permissionId, SignerInfo signer, string dataBase64, string signatureBase64);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void PCM_DelPermission(string permissionId);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        string PCM_PrintPermission(string permissionId);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<WL_RollingStock> WL_GetKRSList();

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<WL_CountryInfo> WL_GetCountryWL3List();

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<WL_OwnerInfo> WL_GetRSOwnerWL3List();

        /// <summary>
        /// Adds an int reestr_type to the start, count and min_revision paging used by the PCM and
        /// RA change feeds.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PagedArray<WL_Header> WL_GetChanges(int reestr_type, Int32 start, Int32 count, ulong? min_revision);

        /// <summary>
        /// The UzDoc_WL group covers create by docTypeId, get, save changes, get for sign, save
        /// signed, delete signature, print, preview and delete; create, get and save-signed return
        /// eWLCFDInfo.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        eWLCFDInfo UzDoc_WL_Create(string docTypeId);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        eWLCFDInfo UzDoc_WL_Get(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void UzDoc_WL_SaveChanges(eWLCFDInfo eInfo);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        string UzDoc_WL_GetForSign(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        eWLCFDInfo UzDoc_WL_SaveSigned(string id, SignerInfo signer, string dataBase64, string signatureBase64);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void UzDoc_WL_DelSignature(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        string UzDoc_WL_Print(string id);

        /// <summary>
        /// Takes the whole eWLCFDInfo by value rather than an id, unlike UzDoc_WL_Print.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        string UzDoc_WL_Preview(eWLCFDInfo eInfo);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void UzDoc_WL_Del(string id);

        /// <summary>
        /// Seven string filters, all positional; swapping two of them still compiles, so callers
        /// must keep this order.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<RA_Header_Doc> RA_GetShippingDoc(string departure_esr, string sender_edrpou, string arrival_esr, string recipient_edrpou, string doc_number, string wag_number, string readdressing_property);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<UzDoc_Manager> RA_GetAddresseeList(string dn_code, string rw_code);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PagedArray<RA_Header> RA_GetChanges(Int32 start, Int32 count, ulong? min_revision);

        /// <summary>
        /// The UzDoc_RA group mirrors UzDoc_WL, except that create also takes a raId and the types
        /// are eRACFDInfo.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        eRACFDInfo UzDoc_RA_Create(string docTypeId, string raId);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        eRACFDInfo UzDoc_RA_Get(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void UzDoc_RA_SaveChanges(eRACFDInfo eInfo);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        string UzDoc_RA_GetForSign(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        eRACFDInfo UzDoc_RA_SaveSigned(string id, SignerInfo signer, string dataBase64, string signatureBase64);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void UzDoc_RA_DelSignature(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        string UzDoc_RA_Print(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        string UzDoc_RA_Preview(eRACFDInfo eInfo);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void UzDoc_RA_Del(string id);

        /// <summary>
        /// AN declares only a change feed and printing.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PagedArray<AN_Header> AN_GetChanges(Int32 start, Int32 count, ulong? min_revision);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        string UzDoc_AN_Print(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PagedArray<EO_NsiLoadInfo> EO_GetNsiLoads(PagedQuery query);

        /// <summary>
        /// Act changes are filtered by a doc_type string as well as start, count and min_revision.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PagedArray<CFD_ActHeader> CFD_GetActChanges(string doc_type, Int32 start, Int32 count, ulong? min_revision);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        ClientInfo CFD_GetActClientManagers(string id);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        void CFD_SaveActClientManagers(string id, ClientInfo clientChanges);

        /// <summary>
        /// Print, for-sign and save-signed each take a ClientInfo clientChanges besides the id, as
        /// CFD_SaveActClientManagers does.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        string CFD_Print(string id, ClientInfo clientChanges);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        string CFD_GetForSign(string id, ClientInfo clientChanges);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        CFD_ActHeader CFD_SaveSigned(string id, SignerInfo signer, string dataBase64, string signatureBase64, ClientInfo clientChanges);

        /// <summary>
        /// Returns a CFD_ActHeader instead of void, as CFD_SaveSigned does.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        CFD_ActHeader CFD_DelClientSignature(string id);
    }

    /// <summary>The hub's contract with the client channel's members, as the client's channel factory makes it.</summary>
    public interface IServiceClientChannel : IService, IClientChannel
    {
    }
}
