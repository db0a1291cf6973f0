/*
 * Declares the base WCF contract with a single operation, GetTWChanges, which takes only a
 * nullable minimum revision.
 */
using System.ServiceModel;
using LordaLia.WebOffice.Dom.Core;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.WCFErrorHandlers;

namespace LordaLia.TransitWaybills
{
    [ServiceContract(Namespace = "lordalia:tw")]
    public interface ITWService
    {
        [FaultContract(typeof(ErrorsFault))]
        [OperationContract]
        PagedArray<PartialTW> GetTWChanges(ulong? min_revision);
    }
}
