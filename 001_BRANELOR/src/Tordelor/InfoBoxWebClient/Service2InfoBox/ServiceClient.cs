namespace Tordelor.InfoBoxWebClient.Service2InfoBox
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Xml;

    using BRANELOR.infoBox.WebClient.Service2infoBox;

    using Tordelor.InfoBoxWebClient.Helpers.Tools;

    /// <summary>
    /// Client of the lab's service (contract IService2) at the address of the endpoint
    /// "ServiceHTTPS" in the program's configuration. The binding is set here in code: Mono cannot
    /// apply a wsHttpBinding configuration from the file.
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

        public List<string> DoFunctionString(List<string> funktion)
        {
            return new List<string>(this.DoFunctionString(funktion.ToArray()) ?? new string[0]);
        }

        private static WSHttpBinding CreateBinding(Uri address)
        {
            var binding = new WSHttpBinding(address.Scheme == Uri.UriSchemeHttps ? SecurityMode.Transport : SecurityMode.None)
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
