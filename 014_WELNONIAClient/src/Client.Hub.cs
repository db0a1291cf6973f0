/*
 * Implements IService on the client side by handing every operation to the WCF proxy from the
 * Server property, with the same arguments and the same result. Login and
 * CheckConsignmentForSending call the proxy directly, and EditConsignment throws. Every other call
 * is wrapped in TryTwice. TryTwice first replaces a closed, closing or faulted channel. On a
 * CommunicationException it aborts the channel, builds a new one and runs the call once more. Each
 * wrapper's delegate reads Server only when it runs, so the second attempt reaches the fresh
 * channel. The wrappers keep no state; the channel, certificate and endpoint live in the other
 * part of the class.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using LordaLia.EDocs.Data;
using LordaLia.TicketServer.Client;
using LordaLia.WebOffice.Dom;
using LordaLia.WebOffice.Dom.Core;
using LordaLia.WebOffice.Dom.Nsi;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.WebOffice.Hub.Interfaces;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Security.Cryptography;
using System.ServiceModel.Security;
using LordaLia.UzDocuments;

namespace LordaLia.WebOffice.Client
{
    public partial class Client: IService
    {
        //methods
        public void Login(string authDataSha1)
        {
            // This call bypasses TryTwice, so it gets no channel state check and no retry. A
            // CommunicationException goes straight to the caller and leaves the faulted channel in
            // place until the next wrapped call resets it.
            Server.Login(authDataSha1);
        }
        /// <summary>
        /// The anonymous method returns a value, so it binds to the generic TryTwice overload with
        /// T inferred as string[]. The void wrappers further down bind to the Action overload
        /// instead.
        /// </summary>
        public string[] GetUserRights()
        {
            return TryTwice(delegate ()
            {
                // Server is read inside the delegate, not captured beforehand. After Reset nulls
                // the proxy, the second invocation goes through Server again, which builds and
                // uses a new channel.
                return Server.GetUserRights();
            });
        }
        /// <summary>
        /// FilteringEsrCode is forwarded untouched; null or empty values are not checked here and
        /// go to the service as they are.
        /// </summary>
        public SenderInfo GetSenderInfo(string FilteringEsrCode)
        {
            return TryTwice(delegate()
            {
                return Server.GetSenderInfo(FilteringEsrCode);
            });
        }
        /// <summary>
        /// Both arguments reach the service unchanged. The list comes back exactly as the proxy
        /// deserialized it, with no client-side filtering or sorting.
        /// </summary>
        public List<SenderInfo> GetSenders(string FilteringEsrCode, bool arrival)
        {
            return TryTwice(delegate()
            {
                return Server.GetSenders(FilteringEsrCode, arrival);
            });
        }
        public List<DbClientInfo> GetListOfRecipients()
        {
            return TryTwice(delegate ()
            {
                return Server.GetListOfRecipients();
            });
        }
        /// <summary>
        /// A FaultException from the service also derives from CommunicationException. A
        /// server-side error for this query therefore makes TryTwice reset the channel and send the
        /// same query once more before the fault reaches the caller.
        /// </summary>
        public PagedArray<PartialConsignmentDocumentData> FindAll(DocumentQuery query)
        {
            return TryTwice(delegate()
            {
                return Server.FindAll(query);
            });
        }
        public ConsignmentDocumentData GetConsignment(string oidKey)
        {
            return TryTwice(delegate()
            {
                return Server.GetConsignment(oidKey);
            });
        }
        /// <summary>
        /// Same as GetConsignment but also sends s_treatment; the client does not interpret either
        /// string.
        /// </summary>
        public ConsignmentDocumentData GetConsignmentWithTreatment(string oidKey, string s_treatment)
        {
            return TryTwice(delegate()
            {
                return Server.GetConsignmentWithTreatment(oidKey, s_treatment);
            });
        }
        public ConsignmentDocumentData GetConsignmentEx(string oidKey)
        {
            return TryTwice(delegate()
            {
                return Server.GetConsignmentEx(oidKey);
            });
        }
        public ConsignmentDocumentData EditConsignment(string oidKey)
        {
            //server side method should be identical to GetConsignment
            throw new NotImplementedException("Server side method should be identical to GetConsignment");
        }
        /// <summary>
        /// All oids go in a single request, so a retry resends the whole array, not just part of
        /// it.
        /// </summary>
        public ConsignmentDocumentData[] GetConsignments(string[] oids)
        {
            return TryTwice(delegate()
            {
                return Server.GetConsignments(oids);
            });
        }
        /// <summary>
        /// The result is a new object deserialized from the reply, not documentData itself. Callers
        /// that need what the service stored should use the returned value.
        /// </summary>
        public ConsignmentDocumentData SaveDocument(ConsignmentDocumentData documentData)
        {
            return TryTwice(delegate()
            {
                return Server.SaveDocument(documentData);
            });
        }
        /// <summary>
        /// The delegate returns nothing, so this uses the Action overload of TryTwice, which has
        /// the same reset-and-rerun behaviour but no result.
        /// </summary>
        public void DeleteConsignment(string oidKey)
        {
            TryTwice(delegate()
            {
                Server.DeleteConsignment(oidKey);
            });
        }
        /// <summary>
        /// If the first attempt reaches the service and only the reply is lost to a
        /// CommunicationException, TryTwice runs this send a second time with the same oidKey.
        /// </summary>
        public void SendConsignment(string oidKey)
        {
            TryTwice(delegate()
            {
               Server.SendConsignment(oidKey);
            });
        }
        public Validation.ValidationResult CheckConsignmentForSending(string oidKey)
        {
            // Goes straight to the proxy, outside TryTwice: a closed or faulted channel is not
            // replaced first, and a communication failure is not retried.
            return Server.CheckConsignmentForSending(oidKey);
        }
        /// <summary>
        /// The signed bytes and sendersAgentName are forwarded as given; nothing is checked or
        /// signed on the client here.
        /// </summary>
        public void SendDocument(string oidKey, byte[] signedDocument, string sendersAgentName)
        {
            TryTwice(delegate ()
            {
                Server.SendDocument(oidKey, signedDocument, sendersAgentName);
            });
        }
        public void ReclaimConsignment(string oidKey)
        {
            TryTwice(delegate()
            {
                Server.ReclaimConsignment(oidKey);
            });
        }
        /// <summary>
        /// This save returns nothing. SaveRecievedDraftDocument below sends the same two arguments
        /// and returns the document the service replies with.
        /// </summary>
        public void SaveRecievedDraft(string oid, Consignee consignee)
        {
            TryTwice(delegate ()
            {
                Server.SaveRecievedDraft(oid, consignee);
            });
        }
        public ConsignmentDocumentData SaveRecievedDraftDocument(string oid, Consignee consignee)
        {
            return TryTwice(delegate ()
            {
                return Server.SaveRecievedDraftDocument(oid, consignee);
            });
        }
        public void SendRecievedDraft(string oidKey)
        {
            TryTwice(delegate()
            {
                Server.SendRecievedDraft(oidKey);
            });
        }
        /// <summary>
        /// Returns the document from the reply, whereas SendSignedRecievedDocument below takes the
        /// same pair of arguments and returns nothing.
        /// </summary>
        public ConsignmentDocumentData UpdateArrivedDocument(string oidKey, byte[] signedDocument)
        {
            return TryTwice(delegate ()
            {
                return Server.UpdateArrivedDocument(oidKey, signedDocument);
            });
        }
        public void SendSignedRecievedDocument(string oidKey, byte[] signedDocument)
        {
            TryTwice(delegate ()
            {
                Server.SendSignedRecievedDocument(oidKey, signedDocument);
            });
        }
        public void ReclaimRecieved(string oidKey)
        {
            TryTwice(delegate ()
            {
                Server.ReclaimRecieved(oidKey);
            });
        }
        /// <summary>
        /// The bytes arrive as one message, so their size is bounded by the quotas set on the
        /// binding in the Server property.
        /// </summary>
        public byte[] GetVisualForm(string oid)
        {
            return TryTwice(delegate()
            {
                return Server.GetVisualForm(oid);
            });
        }
        /// <summary>
        /// Takes the document object rather than an oid, so the whole object is serialized into the
        /// request on each attempt.
        /// </summary>
        public byte[] VisualizeConsignmentDocument(ConsignmentDocumentData document)
        {
            return TryTwice(delegate ()
            {
                return Server.VisualizeConsignmentDocument(document);
            });
        }
        public byte[] VisualizeQualeNixDocument(Byte[] data)
        {
            return TryTwice(delegate ()
            {
                return Server.VisualizeQualeNixDocument(data);
            });
        }
        public byte[] GetConsignmentVerify(string oidKey, string s_treatment)
        {
            return TryTwice(delegate()
            {
                return Server.GetConsignmentVerify(oidKey, s_treatment);
            });
        }
        public RollingStockCalcType GetRollingStockCalcType(string carriage_number)
        {
            return TryTwice(delegate ()
            {
                return Server.GetRollingStockCalcType(carriage_number);
            });
        }
        /// <summary>
        /// Batched form of GetRollingStockCalcType: all carriage numbers travel in one request and
        /// one list comes back.
        /// </summary>
        public List<RollingStockCalcType> GetRollingStockCalcTypes(string[] carriage_numbers)
        {
            return TryTwice(delegate ()
            {
                return Server.GetRollingStockCalcTypes(carriage_numbers);
            });
        }
        /// <summary>
        /// Paging settings travel inside query; the client neither splits nor merges pages.
        /// </summary>
        public PagedArray<IntermodalTrain> GetNsiIntermodalTrain(PagedQuery query)
        {
            return TryTwice(delegate()
            {
                return Server.GetNsiIntermodalTrain(query);
            });
        }
        public PagedArray<IntermodalTrainDate> GetNsiIntermodalTrainDate(PagedQuery query)
        {
            return TryTwice(delegate()
            {
                return Server.GetNsiIntermodalTrainDate(query);
            });
        }
        /// <summary>
        /// Same pattern as the other NSI lookups, but the result type is PagedArrayModified rather
        /// than PagedArray.
        /// </summary>
        public PagedArrayModified<WagonRepairUnit> GetNsiWagonRepairUnits(PagedQuery query)
        {
            return TryTwice(delegate ()
            {
                return Server.GetNsiWagonRepairUnits(query);
            });
        }
        public PagedArray<Terminal> GetNsiTerminal(PagedQuery query)
        {
            return TryTwice(delegate ()
            {
                return Server.GetNsiTerminal(query);
            });
        }
        //=====================================================================
        //CoverDocs
        //=====================================================================
        public PagedArray<CoverDocHeader> FindAllCoverDocs(CoverDocSearchInfo SearchInfo, PagedQuery query)
        {
            // Search criteria and paging are separate arguments, and both go to the service
            // unchanged.
            return TryTwice(delegate()
            {
                return Server.FindAllCoverDocs(SearchInfo, query);
            });
        }
        /// <summary>
        /// The ulong the service returns is passed back unchanged. AddCoverDocXML and
        /// ReplaceCoverDocXML below return the same type.
        /// </summary>
        public ulong AddCoverDoc(CoverDoc CoverDocument)
        {
            return TryTwice(delegate()
            {
                return Server.AddCoverDoc(CoverDocument);
            });
        }
        public ulong ReplaceCoverDoc(CoverDoc CoverDocument)
        {
            return TryTwice(delegate()
            {
                return Server.ReplaceCoverDoc(CoverDocument);
            });
        }
        public CoverDocHeader GetCoverDocHeader(string Id)
        {
            return TryTwice(delegate()
            {
                return Server.GetCoverDocHeader(Id);
            });
        }
        /// <summary>
        /// TryTwice covers only obtaining the Stream. The caller reads it after this method has
        /// returned, so a failure while reading is neither caught nor retried here.
        /// </summary>
        public System.IO.Stream GetCoverDocData(string Id)
        {
            return TryTwice(delegate()
            {
                return Server.GetCoverDocData(Id);
            });
        }
        /// <summary>
        /// Takes raw XML bytes with an Id and Revision instead of a CoverDoc object; all three are
        /// forwarded without any parsing.
        /// </summary>
        public ulong AddCoverDocXML(string Id, string Revision, byte[] CoverDocumentXML)
        {
            return TryTwice(delegate()
            {
                return Server.AddCoverDocXML(Id, Revision, CoverDocumentXML);
            });
        }
        public ulong ReplaceCoverDocXML(string Id, string Revision, byte[] CoverDocumentXML)
        {
            return TryTwice(delegate()
            {
                return Server.ReplaceCoverDocXML(Id, Revision, CoverDocumentXML);
            });
        }
        /// <summary>
        /// As with GetCoverDocData, only obtaining the Stream is retried, not reading it.
        /// </summary>
        public System.IO.Stream GetCoverDocDataXML(string Id)
        {
            return TryTwice(delegate()
            {
                return Server.GetCoverDocDataXML(Id);
            });
        }
        public void DeleteCoverDoc(string Id)
        {
            TryTwice(delegate()
            {
                Server.DeleteCoverDoc(Id);
            });
        }
        public string DescribeCoverDocType(string TypeCode)
        {
            return TryTwice(delegate ()
            {
                return Server.DescribeCoverDocType(TypeCode);
            });
        }
        /// <summary>
        /// Companion to DescribeCoverDocType; both take the same TypeCode string and return the
        /// service's string unchanged.
        /// </summary>
        public string DescribeCoverDocTypeSmgs(string TypeCode)
        {
            return TryTwice(delegate ()
            {
                return Server.DescribeCoverDocTypeSmgs(TypeCode);
            });
        }
        //=====================================================================
        //EServices
        //=====================================================================
        public Page<EDocs.Data.DocState_0_1> GetFDU92Changes(ulong? min_revision)
        {
            // The nullable min_revision is forwarded unchanged, null included. The client keeps no
            // revision of its own, so any tracking of the last revision seen is the caller's.
            return TryTwice(delegate()
            {
                return Server.GetFDU92Changes(min_revision);
            });
        }
        /// <summary>
        /// Returns the document as a raw XmlElement; no typed deserialization happens on the
        /// client.
        /// </summary>
        public XmlElement GetFDU92(string id)
        {
            return TryTwice(delegate()
            {
                return Server.GetFDU92(id);
            });
        }
        public EDocs.Data.Doc_0_1 GetFDU92_ByNumber(String registration_esr, String registration_num)
        {
            return TryTwice(delegate()
            {
                return Server.GetFDU92_ByNumber(registration_esr, registration_num);
            });
        }
        public EDocs.Data.DocState_0_1 GetFDU92State(string id)
        {
            return TryTwice(delegate()
            {
                return Server.GetFDU92State(id);
            });
        }
        /// <summary>
        /// The whole remarks list goes in one request, so a retry resends every remark.
        /// </summary>
        public void RemarkFDU92(string id, List<EDocs.Data.Remark_0_1> remarks)
        {
            TryTwice(delegate()
            {
                Server.RemarkFDU92(id, remarks);
            });
        }
        /// <summary>
        /// payer_code and payer_name default to null on this method. Callers that omit them send
        /// nulls to the service.
        /// </summary>
        public void SendFDU92(string id, byte[] signature, String payer_code = null, String payer_name = null)
        {
            TryTwice(delegate()
            {
                Server.SendFDU92(id, signature, payer_code, payer_name);
            });
        }
        public void RejectFDU92(string id)
        {
            TryTwice(delegate()
            {
                Server.RejectFDU92(id);
            });
        }
        public byte[] GetFDU92VisualForm(string id)
        {
            return TryTwice(delegate()
            {
                return Server.GetFDU92VisualForm(id);
            });
        }
        /// <summary>
        /// Takes the XML itself rather than an id, unlike GetFDU92VisualForm above, which asks for
        /// the form by id.
        /// </summary>
        public byte[] VisualizeFDU92Document(XmlElement document)
        {
            return TryTwice(delegate()
            {
                return Server.VisualizeFDU92Document(document);
            });
        }
        /// <summary>
        /// The GU46 wrappers mirror the FDU92 ones above, with the same parameter lists and result
        /// types.
        /// </summary>
        public Page<EDocs.Data.DocState_0_1> GetGU46Changes(ulong? min_revision)
        {
            return TryTwice(delegate ()
            {
                return Server.GetGU46Changes(min_revision);
            });
        }
        public XmlElement GetGU46(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.GetGU46(id);
            });
        }
        public EDocs.Data.Doc_0_1 GetGU46_ByNumber(String registration_esr, String registration_num)
        {
            return TryTwice(delegate ()
            {
                return Server.GetGU46_ByNumber(registration_esr, registration_num);
            });
        }
        public EDocs.Data.DocState_0_1 GetGU46State(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.GetGU46State(id);
            });
        }
        public void RemarkGU46(string id, List<EDocs.Data.Remark_0_1> remarks)
        {
            TryTwice(delegate ()
            {
                Server.RemarkGU46(id, remarks);
            });
        }
        public void SendGU46(string id, byte[] signature, String payer_code = null, String payer_name = null)
        {
            TryTwice(delegate ()
            {
                Server.SendGU46(id, signature, payer_code, payer_name);
            });
        }
        public void RejectGU46(string id)
        {
            TryTwice(delegate ()
            {
                Server.RejectGU46(id);
            });
        }
        public byte[] GetGU46VisualForm(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.GetGU46VisualForm(id);
            });
        }
        public byte[] VisualizeGU46Document(XmlElement document)
        {
            return TryTwice(delegate ()
            {
                return Server.VisualizeGU46Document(document);
            });
        }
        public Page<EDocs.Data.DocState_0_1> GetGU45Changes(ulong? min_revision)
        {
            return TryTwice(delegate ()
            {
                return Server.GetGU45Changes(min_revision);
            });
        }
        public XmlElement GetGU45(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.GetGU45(id);
            });
        }
        /// <summary>
        /// Unlike the FDU92 and GU46 lookups, this one also takes registration_date, passed as a
        /// string without any parsing on the client.
        /// </summary>
        public EDocs.Data.Doc_0_1 GetGU45_ByNumber(string registration_esr, string registration_num, string registration_date)
        {
            return TryTwice(delegate ()
            {
                return Server.GetGU45_ByNumber(registration_esr, registration_num, registration_date);
            });
        }
        public EDocs.Data.DocState_0_1 GetGU45State(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.GetGU45State(id);
            });
        }
        public void RemarkGU45(string id, List<EDocs.Data.Remark_0_1> remarks)
        {
            TryTwice(delegate ()
            {
                Server.RemarkGU45(id, remarks);
            });
        }
        /// <summary>
        /// Unlike SendFDU92 and SendGU46, this takes only the id and signature; there are no payer
        /// arguments.
        /// </summary>
        public void SendGU45(string id, byte[] signature)
        {
            TryTwice(delegate ()
            {
                Server.SendGU45(id, signature);
            });
        }
        public byte[] GetGU45VisualForm(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.GetGU45VisualForm(id);
            });
        }
        public byte[] VisualizeGU45Document(XmlElement document)
        {
            return TryTwice(delegate ()
            {
                return Server.VisualizeGU45Document(document);
            });
        }
        /// <summary>
        /// The GU23 wrappers follow the same changes, document, state and visual form pattern as
        /// the groups above.
        /// </summary>
        public Page<EDocs.Data.DocState_0_1> GetGU23Changes(ulong? min_revision)
        {
            return TryTwice(delegate ()
            {
                return Server.GetGU23Changes(min_revision);
            });
        }
        public XmlElement GetGU23(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.GetGU23(id);
            });
        }
        public EDocs.Data.DocState_0_1 GetGU23State(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.GetGU23State(id);
            });
        }
        public byte[] GetGU23VisualForm(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.GetGU23VisualForm(id);
            });
        }
        public byte[] VisualizeGU23Document(XmlElement document)
        {
            return TryTwice(delegate ()
            {
                return Server.VisualizeGU23Document(document);
            });
        }
        /// <summary>
        /// Returns a PagedArray of partial records, whereas the other Changes calls above return a
        /// Page of DocState_0_1.
        /// </summary>
        public PagedArray<TransitWaybills.PartialTW> GetTWChanges(ulong? min_revision)
        {
            return TryTwice(delegate ()
            {
                return Server.GetTWChanges(min_revision);
            });
        }
        //=====================================================================
        //MonthPlan
        //=====================================================================
        public MonthPlan.Permissions MonthPlanLogin(string month_code)
        {
            return TryTwice(delegate ()
            {
                return Server.MonthPlanLogin(month_code);
            });
        }
        /// <summary>
        /// login and passw travel in the request body over the transport-secured binding that
        /// Server configures; the client does not hash or alter them.
        /// </summary>
        public MonthPlan.Permissions MonthPlanLogin_ExtIdentification(string month_code, string login, string passw)
        {
            return TryTwice(delegate ()
            {
                return Server.MonthPlanLogin_ExtIdentification(month_code, login, passw);
            });
        }
        public List<string> GetMPWorkMonths()
        {
            return TryTwice(delegate ()
            {
                return Server.GetMPWorkMonths();
            });
        }
        public Dictionary<string, string> GetOrderSearchParams()
        {
            return TryTwice(delegate ()
            {
                return Server.GetOrderSearchParams();
            });
        }
        /// <summary>
        /// page_num is forwarded as given; no range check happens here.
        /// </summary>
        public List<string> GetOrders(int page_num)
        {
            return TryTwice(delegate ()
            {
                return Server.GetOrders(page_num);
            });
        }
        public MonthPlan.Data.Order GetOrder(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.GetOrder(id);
            });
        }
        //=====================================================================
        //PreInformHub
        //=====================================================================
        public PreInform.DocService.Interface.EDataInfo SaveEData(PreInform.DocService.Interface.EDataInfo eDataInfo)
        {
            // The returned EDataInfo is a fresh object from the reply, separate from the eDataInfo
            // that was sent.
            return TryTwice(delegate ()
            {
                return Server.SaveEData(eDataInfo);
            });
        }

        /// <summary>
        /// Sends both headers and returns the EData header from the reply. RemoveEDataFromCoverDoc
        /// below takes the same pair.
        /// </summary>
        public PreInform.DocService.Interface.EDataHeader AddEDataToCoverDoc(PreInform.DocService.Interface.EDataHeader eDataHeader, LordaLia.WebOffice.CoverDocHeader coverDocHeader)
        {
            return TryTwice(delegate ()
            {
                return Server.AddEDataToCoverDoc(eDataHeader, coverDocHeader);
            });
        }

        public PreInform.DocService.Interface.EDataHeader RemoveEDataFromCoverDoc(PreInform.DocService.Interface.EDataHeader eDataHeader, LordaLia.WebOffice.CoverDocHeader coverDocHeader)
        {
            return TryTwice(delegate ()
            {
                return Server.RemoveEDataFromCoverDoc(eDataHeader, coverDocHeader);
            });
        }

        /// <summary>
        /// Same shape as the cover-doc pair above, but the result is the package header rather than
        /// the EData header.
        /// </summary>
        public PreInform.DocService.Interface.PiPackageHeader AddEDataToPiPackage(PreInform.DocService.Interface.EDataHeader eDataHeader, PreInform.DocService.Interface.PiPackageHeader piPackageHeader)
        {
            return TryTwice(delegate ()
            {
                return Server.AddEDataToPiPackage(eDataHeader, piPackageHeader);
            });
        }

        public PreInform.DocService.Interface.PiPackageHeader RemoveEDataFromPiPackage(PreInform.DocService.Interface.EDataHeader eDataHeader, PreInform.DocService.Interface.PiPackageHeader piPackageHeader)
        {
            return TryTwice(delegate ()
            {
                return Server.RemoveEDataFromPiPackage(eDataHeader, piPackageHeader);
            });
        }

        /// <summary>
        /// minRevision is a non-nullable ulong here, unlike the nullable min_revision taken by the
        /// document Changes calls.
        /// </summary>
        public List<PreInform.DocService.Interface.EDataHeader> GetEDataChanges(ulong minRevision)
        {
            return TryTwice(delegate()
            {
                return Server.GetEDataChanges(minRevision);
            });
        }

        public PreInform.DocService.Interface.EDataInfo GetEData(PreInform.DocService.Interface.EDataHeader eDataHeader)
        {
            return TryTwice(delegate()
            {
                return Server.GetEData(eDataHeader);
            });
        }

        /// <summary>
        /// coverDocId is a long, while AddCoverDoc and ReplaceCoverDoc return ulong. Passing one
        /// into the other needs an explicit conversion.
        /// </summary>
        public List<PreInform.DocService.Interface.EDataInfo> GetEDataForCoverDoc(long coverDocId)
        {
            return TryTwice(delegate ()
            {
                return Server.GetEDataForCoverDoc(coverDocId);
            });
        }

        public List<PreInform.DocService.Interface.PiPackageHeader> GetPiPackageChanges(ulong minRevision)
        {
            return TryTwice(delegate()
            {
                return Server.GetPiPackageChanges(minRevision);
            });
        }

        public PreInform.DocService.Interface.PiPackageInfo GetPiPackage(PreInform.DocService.Interface.PiPackageHeader piPackageHeader)
        {
            return TryTwice(delegate()
            {
                return Server.GetPiPackage(piPackageHeader);
            });
        }

        /// <summary>
        /// Returns the package header from the reply; the client sends the header only, not the
        /// package contents.
        /// </summary>
        public PreInform.DocService.Interface.PiPackageHeader SendPiPackage(PreInform.DocService.Interface.PiPackageHeader piPackageHeader)
        {
            return TryTwice(delegate()
            {
                return Server.SendPiPackage(piPackageHeader);
            });
        }
        //=====================================================================
        //UzDocuments
        //=====================================================================
        public List<DispatchInfo> Planning_GetDispatchInfo(string departure_esr, string arrival_esr)
        {
            return TryTwice(delegate ()
            {
                return Server.Planning_GetDispatchInfo(departure_esr, arrival_esr);
            });
        }
        /// <summary>
        /// All three codes are strings forwarded in order; the client does not check them.
        /// </summary>
        public List<ReqsInfo> FRD_GetReqsInfo(string workKindInfoCode, string departure_esr, string arrival_esr)
        {
            return TryTwice(delegate ()
            {
                return Server.FRD_GetReqsInfo(workKindInfoCode, departure_esr, arrival_esr);
            });
        }
        /// <summary>
        /// All five arguments go to the service unchanged, and the returned identifier object comes
        /// straight from the reply.
        /// </summary>
        public UzDoc_CoverDoc_RetID UzDoc_AddCoverDoc(string contract_id, string adsId, string parent_id, UzDoc_CoverDocInfo coverDocInfo, string parent_doc_type)
        {
            return TryTwice(delegate ()
            {
                return Server.UzDoc_AddCoverDoc(contract_id, adsId, parent_id, coverDocInfo, parent_doc_type);
            });
        }
        /// <summary>
        /// Only obtaining the Stream sits inside TryTwice; reading it later is not retried.
        /// </summary>
        public System.IO.Stream UzDoc_GetCoverDoc(string doc_id, string parent_doc_type)
        {
            return TryTwice(delegate ()
            {
                return Server.UzDoc_GetCoverDoc(doc_id, parent_doc_type);
            });
        }
        public void UzDoc_DelCoverDoc(string contract_id, string adsId, string parent_id, UzDoc_CoverDocInfo coverDocInfo, string parent_doc_type)
        {
            TryTwice(delegate ()
            {
                Server.UzDoc_DelCoverDoc(contract_id, adsId, parent_id, coverDocInfo, parent_doc_type);
            });
        }
        /// <summary>
        /// The string for signing is handed to the caller. The client keeps nothing from it for the
        /// later UzDoc_SaveCoverDocSigned call.
        /// </summary>
        public string UzDoc_GetCoverDocForSign(string doc_id, string parent_doc_type)
        {
            return TryTwice(delegate ()
            {
                return Server.UzDoc_GetCoverDocForSign(doc_id, parent_doc_type);
            });
        }
        public UzDoc_CoverDocInfo UzDoc_SaveCoverDocSigned(string contract_id, string adsId, string parent_id, UzDoc_CoverDocInfo coverDocInfo, string parent_doc_type)
        {
            return TryTwice(delegate ()
            {
                return Server.UzDoc_SaveCoverDocSigned(contract_id, adsId, parent_id, coverDocInfo, parent_doc_type);
            });
        }
        /// <summary>
        /// start and count are Int32 values forwarded alongside the nullable revision; the client
        /// applies no bounds of its own.
        /// </summary>
        public PagedArray<PCM_PermissionHeader> PCM_GetGrantedPermissionsChanges(Int32 start, Int32 count, ulong? min_revision)
        {
            return TryTwice(delegate ()
            {
                return Server.PCM_GetGrantedPermissionsChanges(start, count, min_revision);
            });
        }
        public PagedArray<PCM_PermissionHeader> PCM_GetObtainedPermissionsChanges(Int32 start, Int32 count, ulong? min_revision)
        {
            return TryTwice(delegate ()
            {
                return Server.PCM_GetObtainedPermissionsChanges(start, count, min_revision);
            });
        }
        public PagedArray<PCM_RollingStockOwner> PCM_GetNsiRSOwner(PagedQuery query)
        {
            return TryTwice(delegate ()
            {
                return Server.PCM_GetNsiRSOwner(query);
            });
        }
        public PagedArray<PCM_Track> PCM_GetNsiTrack(PagedQuery query)
        {
            return TryTwice(delegate ()
            {
                return Server.PCM_GetNsiTrack(query);
            });
        }
        public List<ProviderInfo> PCM_GetPayerCodeList()
        {
            return TryTwice(delegate ()
            {
                return Server.PCM_GetPayerCodeList();
            });
        }
        public List<PCM_Auction> PCM_GetAuctionList()
        {
            return TryTwice(delegate ()
            {
                return Server.PCM_GetAuctionList();
            });
        }
        public PCM_Services PCM_GetServices()
        {
            return TryTwice(delegate ()
            {
                return Server.PCM_GetServices();
            });
        }
        /// <summary>
        /// edrpou is forwarded as given and the RecipientInfo comes straight from the reply.
        /// </summary>
        public RecipientInfo PCM_GetRecipientInfo(string edrpou)
        {
            return TryTwice(delegate ()
            {
                return Server.PCM_GetRecipientInfo(edrpou);
            });
        }
        public PCM_Permission PCM_GetPermission(string permissionId)
        {
            return TryTwice(delegate ()
            {
                return Server.PCM_GetPermission(permissionId);
            });
        }
        public string PCM_GetPermissionForSign(string permissionId)
        {
            return TryTwice(delegate ()
            {
                return Server.PCM_GetPermissionForSign(permissionId);
            });
        }
        public void PCM_SavePermission(PCM_Permission permission)
        {
            TryTwice(delegate ()
            {
                Server.PCM_SavePermission(permission);
            });
        }
        public string PCM_SavePermissionCancel(PCM_PermissionHeader permissionHeader)
        {
            return TryTwice(delegate ()
            {
                return Server.PCM_SavePermissionCancel(permissionHeader);
            });
        }
        /// <summary>
        /// dataBase64 and signatureBase64 are sent as strings; the client neither decodes nor
        /// verifies them.
        /// </summary>
        public void PCM_SavePermissionSigned(string permissionId, SignerInfo signer, string dataBase64, string signatureBase64)
        {
            TryTwice(delegate ()
            {
                Server.PCM_SavePermissionSigned(permissionId, signer, dataBase64, signatureBase64);
            });
        }
        public void PCM_DelPermission(string permissionId)
        {
            TryTwice(delegate ()
            {
                Server.PCM_DelPermission(permissionId);
            });
        }
        public string PCM_PrintPermission(string permissionId)
        {
            return TryTwice(delegate ()
            {
                return Server.PCM_PrintPermission(permissionId);
            });
        }
        public List<WL_RollingStock> WL_GetKRSList()
        {
            return TryTwice(delegate ()
            {
                return Server.WL_GetKRSList();
            });
        }
        public List<WL_CountryInfo> WL_GetCountryWL3List()
        {
            return TryTwice(delegate ()
            {
                return Server.WL_GetCountryWL3List();
            });
        }
        public List<WL_OwnerInfo> WL_GetRSOwnerWL3List()
        {
            return TryTwice(delegate ()
            {
                return Server.WL_GetRSOwnerWL3List();
            });
        }
        /// <summary>
        /// reestr_type is a plain int forwarded with the paging values; the client does not check
        /// its range.
        /// </summary>
        public PagedArray<WL_Header> WL_GetChanges(int reestr_type, Int32 start, Int32 count, ulong? min_revision)
        {
            return TryTwice(delegate ()
            {
                return Server.WL_GetChanges(reestr_type, start, count, min_revision);
            });
        }
        /// <summary>
        /// The WL wrappers that follow cover one document's create, get, save, sign, print, preview
        /// and delete calls, each keyed by the id or eWLCFDInfo the caller passes.
        /// </summary>
        public eWLCFDInfo UzDoc_WL_Create(string docTypeId)
        {
            return TryTwice(delegate ()
            {
                return Server.UzDoc_WL_Create(docTypeId);
            });
        }
        public eWLCFDInfo UzDoc_WL_Get(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.UzDoc_WL_Get(id);
            });
        }
        public void UzDoc_WL_SaveChanges(eWLCFDInfo eInfo)
        {
            TryTwice(delegate ()
            {
                Server.UzDoc_WL_SaveChanges(eInfo);
            });
        }
        public string UzDoc_WL_GetForSign(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.UzDoc_WL_GetForSign(id);
            });
        }
        /// <summary>
        /// Returns the updated eWLCFDInfo from the reply. The signer and both base64 strings go
        /// through unchanged.
        /// </summary>
        public eWLCFDInfo UzDoc_WL_SaveSigned(string id, SignerInfo signer, string dataBase64, string signatureBase64)
        {
            return TryTwice(delegate ()
            {
                return Server.UzDoc_WL_SaveSigned(id, signer, dataBase64, signatureBase64);
            });
        }
        public void UzDoc_WL_DelSignature(string id)
        {
            TryTwice(delegate ()
            {
                Server.UzDoc_WL_DelSignature(id);
            });
        }
        public string UzDoc_WL_Print(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.UzDoc_WL_Print(id);
            });
        }
        public string UzDoc_WL_Preview(eWLCFDInfo eInfo)
        {
            return TryTwice(delegate ()
            {
                return Server.UzDoc_WL_Preview(eInfo);
            });
        }
        public void UzDoc_WL_Del(string id)
        {
            TryTwice(delegate ()
            {
                Server.UzDoc_WL_Del(id);
            });
        }
        /// <summary>
        /// All seven parameters are strings forwarded by position. A caller that swaps two of them
        /// still compiles and sends the wrong values.
        /// </summary>
        public List<RA_Header_Doc> RA_GetShippingDoc(string departure_esr, string sender_edrpou, string arrival_esr, string recipient_edrpou, string doc_number, string wag_number, string readdressing_property)
        {
            return TryTwice(delegate ()
            {
                return Server.RA_GetShippingDoc(departure_esr, sender_edrpou, arrival_esr, recipient_edrpou, doc_number, wag_number, readdressing_property);
            });
        }
        public List<UzDoc_Manager> RA_GetAddresseeList(string dn_code, string rw_code)
        {
            return TryTwice(delegate ()
            {
                return Server.RA_GetAddresseeList(dn_code, rw_code);
            });
        }
        public PagedArray<RA_Header> RA_GetChanges(Int32 start, Int32 count, ulong? min_revision)
        {
            return TryTwice(delegate ()
            {
                return Server.RA_GetChanges(start, count, min_revision);
            });
        }
        /// <summary>
        /// Takes both a document type id and an raId; both are forwarded unchanged.
        /// </summary>
        public eRACFDInfo UzDoc_RA_Create(string docTypeId, string raId)
        {
            return TryTwice(delegate ()
            {
                return Server.UzDoc_RA_Create(docTypeId, raId);
            });
        }
        public eRACFDInfo UzDoc_RA_Get(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.UzDoc_RA_Get(id);
            });
        }
        public void UzDoc_RA_SaveChanges(eRACFDInfo eInfo)
        {
            TryTwice(delegate ()
            {
                Server.UzDoc_RA_SaveChanges(eInfo);
            });
        }
        public string UzDoc_RA_GetForSign(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.UzDoc_RA_GetForSign(id);
            });
        }
        public eRACFDInfo UzDoc_RA_SaveSigned(string id, SignerInfo signer, string dataBase64, string signatureBase64)
        {
            return TryTwice(delegate ()
            {
                return Server.UzDoc_RA_SaveSigned(id, signer, dataBase64, signatureBase64);
            });
        }
        public void UzDoc_RA_DelSignature(string id)
        {
            TryTwice(delegate ()
            {
                Server.UzDoc_RA_DelSignature(id);
            });
        }
        public string UzDoc_RA_Print(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.UzDoc_RA_Print(id);
            });
        }
        public string UzDoc_RA_Preview(eRACFDInfo eInfo)
        {
            return TryTwice(delegate ()
            {
                return Server.UzDoc_RA_Preview(eInfo);
            });
        }
        public void UzDoc_RA_Del(string id)
        {
            TryTwice(delegate ()
            {
                Server.UzDoc_RA_Del(id);
            });
        }
        /// <summary>
        /// Same paging arguments as RA_GetChanges; the client passes them on unchanged.
        /// </summary>
        public PagedArray<AN_Header> AN_GetChanges(Int32 start, Int32 count, ulong? min_revision)
        {
            return TryTwice(delegate ()
            {
                return Server.AN_GetChanges(start, count, min_revision);
            });
        }
        public string UzDoc_AN_Print(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.UzDoc_AN_Print(id);
            });
        }
        public PagedArray<EO_NsiLoadInfo> EO_GetNsiLoads(PagedQuery query)
        {
            return TryTwice(delegate ()
            {
                return Server.EO_GetNsiLoads(query);
            });
        }
        /// <summary>
        /// doc_type selects among act kinds on the service side; here it is forwarded with the
        /// paging values unchanged.
        /// </summary>
        public PagedArray<CFD_ActHeader> CFD_GetActChanges(string doc_type, Int32 start, Int32 count, ulong? min_revision)
        {
            return TryTwice(delegate ()
            {
                return Server.CFD_GetActChanges(doc_type, start, count, min_revision);
            });
        }
        public ClientInfo CFD_GetActClientManagers(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.CFD_GetActClientManagers(id);
            });
        }
        public void CFD_SaveActClientManagers(string id, ClientInfo clientChanges)
        {
            TryTwice(delegate ()
            {
                Server.CFD_SaveActClientManagers(id, clientChanges);
            });
        }
        /// <summary>
        /// clientChanges is passed to print, get-for-sign and save-signed alike. Each call carries
        /// the caller's current changes.
        /// </summary>
        public string CFD_Print(string id, ClientInfo clientChanges)
        {
            return TryTwice(delegate ()
            {
                return Server.CFD_Print(id, clientChanges);
            });
        }
        public string CFD_GetForSign(string id, ClientInfo clientChanges)
        {
            return TryTwice(delegate ()
            {
                return Server.CFD_GetForSign(id, clientChanges);
            });
        }
        public CFD_ActHeader CFD_SaveSigned(string id, SignerInfo signer, string dataBase64, string signatureBase64, ClientInfo clientChanges)
        {
            return TryTwice(delegate ()
            {
                return Server.CFD_SaveSigned(id, signer, dataBase64, signatureBase64, clientChanges);
            });
        }
        /// <summary>
        /// Returns the act header from the reply rather than nothing, unlike the other void-style
        /// delete wrappers.
        /// </summary>
        public CFD_ActHeader CFD_DelClientSignature(string id)
        {
            return TryTwice(delegate ()
            {
                return Server.CFD_DelClientSignature(id);
            });
        }
    }
}
