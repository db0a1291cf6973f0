/*
 * Fetches time-limited tickets from a remote ticket service over a certificate-authenticated
 * WS-HTTP channel and keeps them fresh on a timer. Start arms the timer or calls TimerTick
 * directly. TimerTick calls GetTicket, reschedules the timer from the ticket's lifetime, maps the
 * outcome to a ProgramState and stores the ticket bytes in TicketData, where the message inspector
 * reads them. Service errors are not thrown but kept in Error. CACertificate must be set before
 * any service call.
 */
using System;
using System.Text;
using System.Threading;
using LordaLia.TicketServer;
using LordaLia.TicketServer.Client.Properties;
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.ServiceModel.Channels;
using System.Xml;
namespace LordaLia.TicketServer.Client
{
    public enum ProgramStateList
    {
        Initial,
        NormalWork,
        /// <summary>
        /// Entered when the service answers without ticket data. The setter stops the timer here
        /// and afterwards ignores NormalWork and TempOfflineWork, so only Initial leaves this
        /// state.
        /// </summary>
        OfflineWork,
        /// <summary>
        /// Entered when the ticket call throws and no reply arrives.
        /// </summary>
        TempOfflineWork
    }

    public class TicketServerClient
    {
        Exception _Error;
        /// <summary>
        /// One id per instance, sent as ClientId with every ticket request.
        /// </summary>
        Guid _Guid = Guid.NewGuid();
        TicketResponse _Response = null;
        ProgramStateList _ProgramState = ProgramStateList.Initial;     
        System.Threading.Timer _timer;

        public TicketServerClient()
        {
        }

        public Exception Error
        {
            get
            {
                return _Error;
            }
        }
        public string CUSubject { get; set; }
        public string ClientName { get; set; }
        public string ClientVersion { get; set; }
        public string Message { get; set; }
        public X509Certificate2 CACertificate { get; set; }
        public byte[]  TicketData { get; set; }
        public TicketResponse Response { get { return _Response; } }
        public ProgramStateList ProgramState 
        { 
            get
            {
                return _ProgramState;
            }
            set
            {
                // Assigning the current value returns early without raising ProgramStateChanged.
                if (_ProgramState == value)
                {
                    return;
                }

                switch (value)
                {
                    case ProgramStateList.OfflineWork:
                        {
                            Stop();
                            _ProgramState = ProgramStateList.OfflineWork;
                            break;
                        }
                    case ProgramStateList.TempOfflineWork:
                        {
                            if (_ProgramState != ProgramStateList.OfflineWork)
                            {
                                _ProgramState = ProgramStateList.TempOfflineWork;
                            }
                            break;
                        }
                    case ProgramStateList.NormalWork:
                        {
                            if (_ProgramState != ProgramStateList.OfflineWork)
                            {
                                _ProgramState = ProgramStateList.NormalWork;
                            }
                            break;
                        }
                    case ProgramStateList.Initial:
                        {
                            _ProgramState = ProgramStateList.Initial;
                            break;
                        }
                }

                // Raised after every assignment that differs from the old value, even when
                // OfflineWork kept the state unchanged, so handlers should read the passed state
                // rather than assume the requested one.
                ProgramStateChanged(this, _ProgramState);
                
            }
        }

        /// <summary>
        /// Each event starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event Action<TicketServerClient, TicketResponse> TicketServerResponsed = (param0, param1) => { };
        public event Action<TicketServerClient, TicketRequest> BeforeRequest = (param0, param1) => { };
        public event Action<TicketServerClient, ProgramStateList> ProgramStateChanged = (param0, param1) => { };

        public void Start(bool getTicketImmediately)
        {
            if (_timer == null)
            {
                // Period -1 makes the timer one-shot. Due time -1 leaves it disarmed because the
                // tick runs synchronously below, while 0 fires it at once on a thread-pool thread.
                // A successful TimerTick later makes it periodic.
                _timer = new Timer(TimerTick, null, getTicketImmediately ? -1 : 0, -1);
            }
            else
            {
                _timer.Change(getTicketImmediately ? -1 : 0, -1);
            }
            if (getTicketImmediately)
            {
                // Runs on the caller's thread, so Start(true) returns only after the fetch, state
                // change and events finish.
                TimerTick(null);
            }
        }

        public void Stop()
        {
            // Disarms the timer without disposing it, so Start can rearm the same instance.
            _timer.Change(-1, -1);
        }
        private ChannelFactory<LordaLia.TicketServer.ITicketServer> CreateChannel()
        {
            // Ten-minute timeouts and a 512 KiB message limit, with certificate client
            // authentication at transport level.
            WSHttpBinding binding = new WSHttpBinding(SecurityMode.Transport)
            {
                CloseTimeout = TimeSpan.FromMinutes(10),
                OpenTimeout = TimeSpan.FromMinutes(10),
                ReceiveTimeout = TimeSpan.FromMinutes(10),
                SendTimeout = TimeSpan.FromMinutes(10),
                TransactionFlow = false,
                HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                MaxBufferPoolSize = 524288,
                MaxReceivedMessageSize = 524288,
                MessageEncoding = WSMessageEncoding.Text,
                TextEncoding = System.Text.Encoding.UTF8,
                UseDefaultWebProxy = Settings.Default.UseDefaultWebProxy,
                ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas()
                {
                    MaxDepth = 64,
                    MaxStringContentLength = 1024 * 1024 - 1,
                    MaxArrayLength = 512 * 1024,
                    MaxBytesPerRead = 4096,
                    MaxNameTableCharCount = 16384
                }
            };
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;
            binding.Security.Message.ClientCredentialType = MessageCredentialType.Certificate;
            var factory = new ChannelFactory<LordaLia.TicketServer.ITicketServer>(binding);

            ClientCredentials credentials = factory.Endpoint.Behaviors.Find<ClientCredentials>();
            // The service certificate is accepted if it chains to a trusted root, and revocation
            // is not checked. CACertificate serves as this client's own certificate.
            credentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.ChainTrust;
            credentials.ServiceCertificate.Authentication.RevocationMode = X509RevocationMode.NoCheck;
            credentials.ClientCertificate.Certificate = CACertificate;
            return factory;
        }

        public bool CheckConnection()
        {
            _Error = null;
            if (CACertificate == null)
            {
                // Thrown before the try, so a missing certificate reaches the caller instead of
                // Error.
                throw new ArgumentException("CACertificate cannot be null");
            }
            try
            {
                EndpointAddress endpoint = new EndpointAddress(Settings.Default.TicketServerUri);
                using (var factory = CreateChannel())
                {
                    LordaLia.TicketServer.ITicketServer channel = factory.CreateChannel(endpoint);
                    string result = channel.CheckConnection("TicketServerClient");
                    // Success only when the service echoes this exact string for the name sent.
                    // Any other reply returns false with Error left null.
                    if (result == "TicketServer.CheckConnection: TicketServerClient")
                    {
                        return true;
                    }
                }  
            }
            catch (Exception e)
            {
                // Failures are stored rather than thrown, so callers must check both the return
                // value and Error.
                _Error = e;
            }
            return false;
        }
        public TicketResponse GetTicket()
        {
            _Response = null;
            _Error = null;
            if (CACertificate == null)
            {
                throw new ArgumentException("CACertificate cannot be null");
            }
            try
            {
                EndpointAddress endpoint = new EndpointAddress(Settings.Default.TicketServerUri);
                using (var factory = CreateChannel())
                {
                    // No ticket-header behavior is attached to this factory, so the ticket request
                    // itself carries no TicketData header.
                    LordaLia.TicketServer.ITicketServer channel = factory.CreateChannel(endpoint);
                    TicketRequest request = new TicketRequest()
                    {
                        CUSubject = CUSubject,
                        ClientName = ClientName,
                        ClientVersion = ClientVersion,
                        ClientId = _Guid.ToString(),
                        Message = Message
                    };
                    // Subscribers may change request fields here before it is sent.
                    BeforeRequest(this, request);
                    _Response = channel.GetTicket(request);
                }           
            }
            catch (Exception e)
            {
                // On failure Response stays null and Error holds the exception, which TimerTick
                // maps to TempOfflineWork.
                _Error = e;
            }
            return _Response;
        }

        void TimerTick(object state)
        {
            GetTicket();
            // A reply came back. If it has no Data, the service refused, and its Message becomes
            // the error.
            if (_Error == null)
            {
                // If we have error - leave old Ticket and timer without changes
                if (_Response.Data == null)
                {
                    _Error = new CommunicationException(_Response.Message);
                }
                else
                {
                    // Refresh comes before expiry by a quarter of the lifetime, at most 10
                    // minutes. A 20-minute ticket gives 20 − 5 = 15 minutes. A 120-minute ticket
                    // gives 30, capped to 10, so 110 minutes. The delay counts from now, and the
                    // timer then repeats at that period.
                    TimeSpan span = ((DateTime)_Response.EndTime - (DateTime)_Response.StartTime);
                    double timerPoint = span.TotalMinutes * 0.25;
                    if (timerPoint > 10) // if expire time 40, update time 10 minutes
                    {
                        timerPoint = 10;
                    }
                    TimeSpan nowSpan = TimeSpan.FromMinutes(span.TotalMinutes - timerPoint);
                    _timer.Change(nowSpan, nowSpan);
                }               
            }
            // A null reply means TempOfflineWork. A reply without data means OfflineWork, which
            // also stops the timer. Anything else means NormalWork.
            if (_Response == null)
            {
                ProgramState = ProgramStateList.TempOfflineWork;
            }                
            else if (_Response.Data == null)
            {
                ProgramState = ProgramStateList.OfflineWork;
            }
            else
            {
                ProgramState = ProgramStateList.NormalWork;
            }
            TicketServerResponsed(this, _Response);
            // Updated last, so state and response handlers still see the previous ticket. A reply
            // without data sets TicketData to null.
            TicketData = _Response != null ? _Response.Data : TicketData;
        }        
    }
}
