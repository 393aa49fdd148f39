namespace Tordelor.InfoBoxWebClient.Service2InfoBox
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading;
    using System.Xml;

    using BRANELOR.infoBox.WebClient.Service2infoBox;

    using Tordelor.InfoBoxWebClient.Helpers.Tools;

    /// <summary>
    /// Client of the lab's service (contract IService2) at the address of the endpoint
    /// "ServiceHTTPS" in the program's configuration. The binding is set here in code: Mono cannot
    /// apply a wsHttpBinding configuration from the file. HTTPS uses wsHttpBinding with transport
    /// security.
    /// </summary>
    internal class ServiceClient : Service2Client
    {
        public ServiceClient()
            : this(new ConfigFileEditorWebClient(new AssemblyInfo().ConfigPath).GetIpConfigValue("ServiceHTTPS", "address"))
        {
        }

        public ServiceClient(string address)
            : base(CreateBinding(new Uri(address)), new EndpointAddress(address))
        {
        }

        /// <summary>
        /// Called from the window's thread: the call runs without its synchronization context, as
        /// Mono's HTTP channel would otherwise wait for that blocked thread to finish the request.
        /// </summary>
        public List<string> DoFunctionString(List<string> funktion)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                return new List<string>(this.DoFunctionString(funktion.ToArray()) ?? new string[0]);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        private static Binding CreateBinding(Uri address)
        {
            if (address.Scheme == Uri.UriSchemeHttp)
            {
                // Plain HTTP (the service on this machine) uses the binary message encoding: Mono's
                // text encoding turns the line breaks inside the messages' strings into the
                // platform's, which breaks their binary content.
                var encoding = new BinaryMessageEncodingBindingElement();
                encoding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                encoding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                return new CustomBinding(encoding, new HttpTransportBindingElement { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue })
                {
                    SendTimeout = TimeSpan.FromMinutes(10),
                    ReceiveTimeout = TimeSpan.FromMinutes(10)
                };
            }

            var binding = new WSHttpBinding(SecurityMode.Transport)
            {
                MaxReceivedMessageSize = int.MaxValue,
                ReaderQuotas = XmlDictionaryReaderQuotas.Max,
                SendTimeout = TimeSpan.FromMinutes(10),
                ReceiveTimeout = TimeSpan.FromMinutes(10)
            };
            binding.ReliableSession.Enabled = false;
            return binding;
        }
    }
}
