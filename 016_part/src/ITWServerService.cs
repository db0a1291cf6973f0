/*
 * Declares a WCF service contract in the lordalia:tw namespace whose three operations each take an
 * edrpou string first and declare ErrorsFault as their typed SOAP fault.
 */
using System.ServiceModel;
using LordaLia.WebOffice.Dom.Core;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.WCFErrorHandlers;

namespace LordaLia.TransitWaybills
{
    [ServiceContract(Namespace = "lordalia:tw")]
    public interface ITWServerService
    {
        [FaultContract(typeof(ErrorsFault))]
        [OperationContract]
        PagedArray<PartialTW> SearchTWs(string edrpou, int? start_index, int? count, SearchParams parameters);

        [FaultContract(typeof(ErrorsFault))]
        [OperationContract]
        ConsignmentDocumentData CreateTW(string edrpou, NewTWParams new_tw_params);

        [FaultContract(typeof(ErrorsFault))]
        [OperationContract]
        PagedArray<PartialTW> GetTWChanges(string edrpou, ulong? min_revision);
    }
}
