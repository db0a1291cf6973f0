/*
 * Adds the client's user id and version as SOAP headers to outgoing calls: UserIdEndpointBehavior
 * keeps both values and, when WCF applies client behavior, installs a UserIdBehaviorClient
 * inspector carrying them, whose BeforeSendRequest adds each header whose value is not null.
 * Replies pass through untouched.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace LordaLia.WebOffice.Client.Auth
{
    /// <summary>
    /// Message inspector holding the two values; it adds headers per request and keeps no per-call
    /// state.
    /// </summary>
    class UserIdBehaviorClient : IClientMessageInspector
    {
        public const string Namespace = "WebOffice";
        public const string UserIdHeader = "ClientUserId";
        public const string VersionHeader = "ClientVersion";

        public string ClientUserId { get; set; }
        public string ClientVersion { get; set; }
        #region IClientMessageInspector Members
        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            // Do nothing
        }

        /// <summary>
        /// An empty string is still non-null and is sent as a header; only null suppresses one.
        /// </summary>
        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            if (ClientUserId != null)
            {
                request.Headers.Add(MessageHeader.CreateHeader(UserIdHeader, Namespace, ClientUserId));
            }
            if (ClientVersion != null)
            {
                request.Headers.Add(MessageHeader.CreateHeader(VersionHeader, Namespace, ClientVersion));
            }
            // Null is the correlation state WCF hands back to AfterReceiveReply, which ignores it.
            return null;
        }
        #endregion
    }

    /// <summary>
    /// Puts the user id and the client version (headers ClientUserId and ClientVersion, namespace WebOffice)
    /// on each request, as TicketHandlerEndpointBehavior does with the ticket.
    /// </summary>
    public class UserIdEndpointBehavior : IEndpointBehavior
    {
        /// <summary>
        /// Read-only, so every inspector this behavior installs carries the values given at
        /// construction.
        /// </summary>
        readonly string _clientUserId;
        readonly string _clientVersion;

        public UserIdEndpointBehavior(string clientUserId, string clientVersion)
        {
            _clientUserId = clientUserId;
            _clientVersion = clientVersion;
        }
        #region IEndpointBehavior Members
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }
        /// <summary>
        /// Each call adds a new inspector with the stored values, so nothing set later on this
        /// behavior can change it.
        /// </summary>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(new UserIdBehaviorClient()
            {
                ClientUserId = _clientUserId,
                ClientVersion = _clientVersion
            });
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
        #endregion
    }
}
