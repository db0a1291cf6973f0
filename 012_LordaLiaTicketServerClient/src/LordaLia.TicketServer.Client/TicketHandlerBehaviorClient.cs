/*
 * Attaches the current ticket of a shared TicketServerClient to every outgoing WCF request. The
 * endpoint behavior is created directly or through the configuration extension element. It
 * installs a message inspector that holds the same client. Before each send, the inspector may
 * fetch a ticket on the calling thread, then adds the ticket bytes as a SOAP header.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Configuration;

namespace LordaLia.TicketServer.Client
{
    class TicketHandlerBehaviorClient : IClientMessageInspector
    {
        public TicketServerClient TicketServerClient { get; set; }
        #region IClientMessageInspector Members
        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            // Do nothing
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // With no ticket yet, NormalWork aborts the send with an exception. TempOfflineWork
            // runs Start(true), which fetches synchronously and may fill TicketData before the
            // check below. Initial and OfflineWork let the request go out without the header.
            if (TicketServerClient.TicketData == null)
            {
                if (TicketServerClient.ProgramState == ProgramStateList.NormalWork)
                {
                    throw new CommunicationException("TicketData value cannot be null");
                }
                if (TicketServerClient.ProgramState == ProgramStateList.TempOfflineWork)
                {
                    TicketServerClient.Start(true);
                }
            }
            if (TicketServerClient.TicketData != null)
            {
                // The header is named "TicketData" in namespace "TicketServer" and carries the raw
                // byte array.
                request.Headers.Add(MessageHeader.CreateHeader("TicketData", "TicketServer", TicketServerClient.TicketData));
            }
            // No correlation state is needed because AfterReceiveReply ignores replies.
            return null;
        }
        #endregion
    }

    public class TicketHandlerBehaviorExtension : BehaviorExtensionElement
    {
        public TicketServerClient TicketServerClient { get; set; }
        #region BehaviorExtensionElement Members
        public override Type BehaviorType
        {
            get { return typeof(TicketHandlerEndpointBehavior); }
        }

        /// <summary>
        /// Every behavior built from this element receives the element's TicketServerClient
        /// instance.
        /// </summary>
        protected override object CreateBehavior()
        {
            return new TicketHandlerEndpointBehavior()
            {
                TicketServerClient = TicketServerClient
            };
        }
        #endregion
    }

    public class TicketHandlerEndpointBehavior : Attribute, IEndpointBehavior
    {
        public TicketServerClient TicketServerClient { get; set; }
        #region IEndpointBehavior Members
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Each client runtime gets its own inspector, but all of them share this behavior's
            // TicketServerClient.
            clientRuntime.MessageInspectors.Add(new TicketHandlerBehaviorClient()
            {
                TicketServerClient = TicketServerClient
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
