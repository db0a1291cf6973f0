// Replaces the Reporter server (IInfoDocService), a server program outside this code: answers the
// InfoDocServiceClient from the documents and service types it is given at start.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Reporter.Client.Interface;
using Reporter.Dom;

namespace LordaLia.Stubs
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class ReporterServerStandIn : IInfoDocService
    {
        private readonly List<DocumentInfo> _documents;
        private readonly List<ServiceTypeInfo> _services;

        public ReporterServerStandIn(IEnumerable<DocumentInfo> documents, IEnumerable<ServiceTypeInfo> services)
        {
            _documents = documents.ToList();
            _services = services.ToList();
        }

        /// <summary>Ids of the documents whose revision is above minRevision (all when it is null).</summary>
        public List<ulong> GetChanges(ulong? minRevision)
        {
            return _documents
                .Where(d => d.DocId.HasValue && (minRevision == null || (d.Revision ?? 0) > minRevision.Value))
                .OrderBy(d => d.Revision ?? 0)
                .Select(d => d.DocId.Value)
                .ToList();
        }

        public DocumentInfo GetInfoDocument(ulong id)
        {
            DocumentInfo document = _documents.FirstOrDefault(d => d.DocId == id);
            if (document == null)
            {
                throw new ApplicationException("Document " + id + " not found.");
            }
            return document;
        }

        public List<ServiceTypeInfo> GetServiceList()
        {
            return _services.ToList();
        }

        /// <summary>Opens the stand-in on the address with the binding InfoDocServiceClient uses.</summary>
        public ServiceHost Start(string address)
        {
            return StandInHost.Open(this, typeof(IInfoDocService), InfoDocServiceClient.CreateWSHttpBinding(false), address);
        }
    }
}
