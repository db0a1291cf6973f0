/*
 * Mirrors ICoverDocsService, but each document operation takes an OrganizationEkk as its first
 * argument and the two type-description lookups take none. It declares no fault contracts or
 * WebGet binding. It also lacks the web-only upload and search-info operations.
 */
using System.ServiceModel;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice
{
	[ServiceContract]
	public interface IWosCoverDocsService
	{
		[OperationContract]
		PagedArray<CoverDocHeader> FindAllCoverDocs(string OrganizationEkk, CoverDocSearchInfo SearchInfo, PagedQuery query);

		[OperationContract]
		ulong AddCoverDoc(string OrganizationEkk, CoverDoc CoverDocument);

		[OperationContract]
		ulong ReplaceCoverDoc(string OrganizationEkk, CoverDoc CoverDocument);

		[OperationContract]
		System.IO.Stream GetCoverDocData(string OrganizationEkk, string Id);

		[OperationContract]
		ulong AddCoverDocXML(string OrganizationEkk, string Id, string Revision, byte[] CoverDocumentXML);

		[OperationContract]
		ulong ReplaceCoverDocXML(string OrganizationEkk, string Id, string Revision, byte[] CoverDocumentXML);

		[OperationContract]
		System.IO.Stream GetCoverDocDataXML(string OrganizationEkk, string Id);

		[OperationContract]
		CoverDocHeader GetCoverDocHeader(string OrganizationEkk, string Id);

		[OperationContract]
		void DeleteCoverDoc(string OrganizationEkk, string Id);

		/// <summary>
		/// Takes only a type code, so type descriptions are not scoped by organization.
		/// </summary>
		[OperationContract]
		string DescribeCoverDocType(string TypeCode);

		[OperationContract]
		string DescribeCoverDocTypeSmgs(string TypeCode);
	}
}
