/*
 * Extends ITWService into a contract whose operations take no edrpou argument.
 */
using System.ServiceModel;
using LordaLia.WebOffice.Dom.Core;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.WCFErrorHandlers;

namespace LordaLia.TransitWaybills
{
    [ServiceContract(Namespace = "lordalia:tw")]
    public interface ITWWebService : ITWService
    {
        [FaultContract(typeof(ErrorsFault))]
        [OperationContract]
        SearchParams GetTWSearchParams();

        [FaultContract(typeof(ErrorsFault))]
        [OperationContract]
        void SetTWSearchParams(SearchParams parameters);

        [FaultContract(typeof(ErrorsFault))]
        [OperationContract]
        PagedArray<PartialTW> SearchTWDocs(int? start_index, int? count);

        [FaultContract(typeof(ErrorsFault))]
        [OperationContract]
        ConsignmentDocumentData CreateTW(NewTWParams new_tw_params);
    }
}
