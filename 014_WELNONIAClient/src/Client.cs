/*
 * Holds the connection state behind the hub wrappers: one lazily built WCF channel secured by
 * certificates, plus the retry logic the wrappers call. The Server property builds a
 * WosChannelFactory on first read and opens a channel to the given or configured hub address.
 * Reset aborts that channel and clears it so the next read rebuilds it. TryTwice runs MaybeReset,
 * then the call, and after a CommunicationException resets and runs the call once more.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using LordaLia.EDocs.Data;
using LordaLia.TicketServer.Client;
using LordaLia.WebOffice.Client.Properties;
using LordaLia.WebOffice.Dom;
using LordaLia.WebOffice.Dom.Core;
using LordaLia.WebOffice.Dom.Nsi;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.WebOffice.Hub.Interfaces;
using System.Security.Cryptography.X509Certificates;
using LordaLia.WebOffice.Client.Auth;
using System.Xml;
using System.Security.Cryptography;
using System.ServiceModel.Security;

namespace LordaLia.WebOffice.Client
{
    public partial class Client
    {
        TicketServerClient TicketServerClient;
        /// <summary>
        /// Null means no channel exists yet. Only Server sets this field and only Reset clears it.
        /// </summary>
        IService _Server;
        OperationContextScope _ScopeHeader;
        X509Certificate2 _ClientCertificate;
        /// <summary>
        /// A null or empty value makes Server use HubServiceUri from Settings.Default instead.
        /// </summary>
        string hubServiceUri;

        string _clientUserId;
        string _clientVersion;

        /// <summary>
        /// Leaves the address, ticket server client, user id and version null. Server then uses the
        /// settings address and passes nulls to the factory.
        /// </summary>
        public Client(X509Certificate2 clientCert)
        {
            _ClientCertificate = clientCert;
        }

        public Client(X509Certificate2 clientCert, String HubServiceUri, TicketServerClient ticketServerClient)
        {
            _ClientCertificate = clientCert;
            hubServiceUri = HubServiceUri;
            TicketServerClient = ticketServerClient;
        }

        public Client(X509Certificate2 clientCert, String HubServiceUri, TicketServerClient ticketServerClient, string clientUserId, string clientVersion)
        {
            // The SMS user id is accepted only with a ticket server client in NormalWork.
            // Otherwise construction throws before any field is set.
            if (clientUserId == "SMS")
            {
                if (ticketServerClient == null || ticketServerClient.ProgramState != ProgramStateList.NormalWork)
                    throw new System.UnauthorizedAccessException("Несанкціонований доступ.");
            }
            _ClientCertificate = clientCert;
            hubServiceUri = HubServiceUri;
            TicketServerClient = ticketServerClient;
            _clientUserId = clientUserId;
            _clientVersion = clientVersion;
        }

        IService Server
        {
            get
            {
                if (this._Server == null)
                {
                    // These settings stay fixed for the channel's life; only a Reset followed by
                    // another read of Server builds a new factory with them.
                    var factory = new WosChannelFactory(new WSHttpBinding(SecurityMode.Transport)
                    {
                        CloseTimeout = TimeSpan.FromMinutes(10),
                        OpenTimeout = TimeSpan.FromMinutes(10),
                        ReceiveTimeout = TimeSpan.FromMinutes(10),
                        SendTimeout = TimeSpan.FromMinutes(10),
                        TransactionFlow = false,
                        HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                        MaxBufferPoolSize = 524288,
                        MaxReceivedMessageSize = 300000000,
                        MessageEncoding = WSMessageEncoding.Text,
                        TextEncoding = System.Text.Encoding.UTF8,
                        UseDefaultWebProxy = LordaLia.WebOffice.Client.Properties.Settings.Default.UseDefaultWebProxy,
                        ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas
                        {
                            MaxDepth = 64,
                            MaxStringContentLength = 1048575,
                            MaxArrayLength = 3200000,
                            MaxBytesPerRead = 4096,
                            MaxNameTableCharCount = 16384,
                        },
                        Security =
                        {
                            Transport =
                            {
                                ClientCredentialType = HttpClientCredentialType.Certificate
                            },
                            Message =
                            {
                                ClientCredentialType = MessageCredentialType.Certificate
                            }
                        }
                    },
                    _ClientCertificate,
                    this.TicketServerClient,
                    _clientUserId,
                    _clientVersion);
                    if (string.IsNullOrEmpty(hubServiceUri))
                        this._Server = factory.CreateChannel(new EndpointAddress(Settings.Default.HubServiceUri));
                    else
                        this._Server = factory.CreateChannel(new EndpointAddress(hubServiceUri));
                }
                return this._Server;
            }
        }

        public X509Certificate2 ClientCertificate
        {
            get
            {
                return _ClientCertificate;
            }
        }

        public void Reset()
        {
            // Checks _Server first because reading Channel goes through Server, which would
            // otherwise build a new channel just to abort it.
            if (_Server != null && this.Channel != null)
            {
                this.Channel.Abort();
            }

            this._Server = null;
            this._ScopeHeader = null;
        }

        IClientChannel Channel
        {
            get
            {
                // Reading this builds the channel if none exists; the as cast gives null if the
                // proxy does not implement IClientChannel.
                return this.Server as IClientChannel;
            }
        }

        T TryTwice<T>(Func<T> action)
        {
            this.MaybeReset();
            try
            {
                return action.Invoke();
            }
            catch (CommunicationException)
            {
                this.Reset();
                // The second run sits outside the try, so any failure there reaches the caller. A
                // non-communication exception on the first run, such as TimeoutException,
                // propagates without a retry.
                return action.Invoke();
            }
        }

        void TryTwice(Action action)
        {
            this.MaybeReset();
            try
            {
                action.Invoke();
            }
            catch (CommunicationException)
            {
                this.Reset();
                action.Invoke();
            }
        }

        void MaybeReset()
        {
            // Reading Channel builds the channel on first use. A brand-new channel is in Created
            // state, so it falls through the switch and is kept.
            if (this.Channel != null)
            {
                switch (this.Channel.State)
                {
                    case System.ServiceModel.CommunicationState.Closed:
                    case System.ServiceModel.CommunicationState.Closing:
                    case System.ServiceModel.CommunicationState.Faulted:
                        this.Reset();
                        break;
                }
            }
        }

        class WosChannelFactory : ChannelFactory<IServiceClientChannel>
        {
            public WosChannelFactory(Binding binding, X509Certificate2 clientCert, TicketServerClient ticketServerClient, string clientUserId, string clientVersion) : base(binding)
            {
                foreach (OperationDescription op in this.Endpoint.Contract.Operations)
                {
                    DataContractSerializerOperationBehavior dataContractBehavior =
                        op.Behaviors.Find<DataContractSerializerOperationBehavior>() as DataContractSerializerOperationBehavior;
                    if (dataContractBehavior != null)
                    {
                        // Raised on every contract operation so large object graphs in replies are
                        // not rejected by the serializer's item limit.
                        dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
                    }
                }

                ClientCredentials clientCreds = this.Endpoint.Behaviors.Find<ClientCredentials>();
                // The service certificate must chain to a trusted root, and its revocation is
                // checked online during the handshake.
                clientCreds.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.ChainTrust;
                clientCreds.ServiceCertificate.Authentication.RevocationMode = X509RevocationMode.Online;

                clientCreds.ClientCertificate.Certificate = clientCert;

                // Both behaviours are added to the endpoint before any channel is created, so
                // every channel this factory creates carries them.
                this.Endpoint.Behaviors.Add(new TicketHandlerEndpointBehavior() { TicketServerClient = ticketServerClient });
                this.Endpoint.Behaviors.Add(new UserIdEndpointBehavior(clientUserId, clientVersion));
            }
        }
    }
}
