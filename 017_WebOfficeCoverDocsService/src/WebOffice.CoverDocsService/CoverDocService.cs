/*
 * Declares the WCF contracts for storing, fetching, replacing, deleting and searching cover
 * documents. Documents travel either as CoverDoc objects or as raw XML bytes with an id and a
 * revision string. ICoverDocsWebService extends the base contract with a multipart POST upload,
 * two searches that take no criteria argument, and a getter and setter for a CoverDocSearchInfo.
 */
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using LordaLia.WCFErrorHandlers;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice
{
	[ServiceContract]
	public interface ICoverDocsService
	{
		[OperationContract]
		[FaultContract(typeof(ErrorsFault))]
		PagedArray<CoverDocHeader> FindAllCoverDocs(CoverDocSearchInfo SearchInfo, PagedQuery query);

		[OperationContract]
		[FaultContract(typeof(ErrorsFault))]
		ulong AddCoverDoc(CoverDoc CoverDocument);

		[OperationContract]
		[FaultContract(typeof(ErrorsFault))]
		ulong ReplaceCoverDoc(CoverDoc CoverDocument);

		[OperationContract]
		[FaultContract(typeof(ErrorsFault))]
		CoverDocHeader GetCoverDocHeader(string Id);

		/// <summary>
		/// WebGet opens only this base operation to HTTP GET, and it returns the document data as a
		/// stream.
		/// </summary>
		[OperationContract]
		[WebGet]
		[FaultContract(typeof(ErrorsFault))]
		Stream GetCoverDocData(string Id);

		[OperationContract]
		[FaultContract(typeof(ErrorsFault))]
		ulong AddCoverDocXML(string Id, string Revision, byte[] CoverDocumentXML);

		[OperationContract]
		[FaultContract(typeof(ErrorsFault))]
		ulong ReplaceCoverDocXML(string Id, string Revision, byte[] CoverDocumentXML);

		[OperationContract]
		[FaultContract(typeof(ErrorsFault))]
		Stream GetCoverDocDataXML(string Id);

		[OperationContract]
		[FaultContract(typeof(ErrorsFault))]
		void DeleteCoverDoc(string Id);

		[OperationContract]
		[FaultContract(typeof(ErrorsFault))]
		string DescribeCoverDocType(string TypeCode);

        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        string DescribeCoverDocTypeSmgs(string TypeCode);
	}

	[ServiceContract]
	public interface ICoverDocsWebService : ICoverDocsService
	{
		/// <summary>
		/// Takes the whole multipart form body as one raw stream, so parsing its parts is left to
		/// the implementation.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST")]
		Stream SaveCoverDoc(Stream MultipartFormData);

		/// <summary>
		/// Declares no FaultContract, unlike the inherited operations.
		/// </summary>
		[OperationContract]
		PagedArray<CoverDocHeader> FindCoverDocs(PagedQuery query);

		[OperationContract]
		PagedArray<LordaLia.WebOffice.Dom.CoverDocInfo> GetCoverDocInfos(PagedQuery query);

        [OperationContract]
        CoverDocSearchInfo GetCoverDocSearchInfo();

        [OperationContract]
        void SetCoverDocSearchInfo(CoverDocSearchInfo SearchInfo);
    }
}
