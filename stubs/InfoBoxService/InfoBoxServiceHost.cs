// Stand-in for the lab's infoBox web service (see Program.cs). It reads and writes the messages
// with the library's own InfoBoxContainer and InfoBoxCrypt, as the client does.
//
// Data folder:
//   SENDER/password.txt            the sender's password
//   SENDER/*                       files waiting for the sender; each is handed out once and then
//                                  kept in SENDER/abgeholt/yyyyMMdd/
//   logs/SENDER/                   log files received from the client
//   labor.txt                      the lab's data (GET_LABOR_INFO)
//   InfoBoxWebClient.exe.config    the signed settings the lab issued (SIGN)
//   update/                        the update: InfoBoxWebClient.exe, its config, the updater, ...
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using BRANELOR.infoBox.WebClient.Service2infoBox;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Container = Tordelor.InfoBoxWebClient.Helpers.Tools.StructsEnumCodes.Container;

namespace InfoBoxService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class InfoBoxServiceHost : IService2
    {
        private class Session
        {
            public string Sender;
            public string[] AesKey;
        }

        private readonly string dataFolder;
        private readonly ConcurrentDictionary<long, Session> sessions = new ConcurrentDictionary<long, Session>();
        private readonly Random random = new Random();

        public InfoBoxServiceHost(string dataFolder)
        {
            this.dataFolder = Path.GetFullPath(dataFolder);
        }

        public static ServiceHost Start(int port, string dataFolder)
        {
            // Binary message encoding: Mono's text encoding turns the line breaks inside the
            // messages' strings into the platform's, which breaks their binary content.
            var encoding = new BinaryMessageEncodingBindingElement();
            encoding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            encoding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            var binding = new CustomBinding(encoding, new HttpTransportBindingElement { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue });
            var host = new ServiceHost(new InfoBoxServiceHost(dataFolder));
            host.AddServiceEndpoint(typeof(IService2), binding, new Uri("http://127.0.0.1:" + port + "/InfoBoxService"));
            host.Open();
            return host;
        }

        public Stream DoFunction(Stream Funktion)
        {
            throw new NotSupportedException("Nur DoFunctionString wird unterstützt.");
        }

        public string[] DoFunctionString(string[] Funktion)
        {
            try
            {
                // A login is one unencrypted container; every other request is AES-encrypted with
                // the session key and carries the session id as its last element.
                if (Funktion.Length == 1)
                {
                    return this.Login(Funktion[0]);
                }

                string sidText = Funktion[Funktion.Length - 1];
                long sessionId = BitConverter.ToInt64(TordelorConvert.TextString2ByteArray(ref sidText), 0);
                if (!this.sessions.TryGetValue(sessionId, out Session session))
                {
                    return new string[0];
                }

                using (var crypt = new InfoBoxCrypt(2048, 256, 256, session.AesKey))
                {
                    var request = new InfoBoxContainer { TypeXmlString = crypt.DecryptAes(Funktion[0], false) };
                    Console.WriteLine(DateTime.Now.ToString("T") + " " + request.Container + " " + session.Sender);
                    string answer = this.Answer(request, session, sessionId);
                    return answer == null ? new string[0] : crypt.EncryptAes(answer).ToArray();
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                return new string[0];
            }
        }

        private string[] Login(string message)
        {
            var request = new InfoBoxContainer { TypeXmlString = message };
            Console.WriteLine(DateTime.Now.ToString("T") + " " + request.Container);
            if (request.Container != Container.KEY_GET)
            {
                return new string[0];
            }

            int aesBits = int.Parse(request.GetValue("K_BITS_AES"));
            var answer = new InfoBoxContainer { Container = Container.KEY_GET };
            using (var crypt = new InfoBoxCrypt(int.Parse(request.GetValue("K_BITS_RSA")), aesBits, int.Parse(request.GetValue("K_BITS_SHA")), ClientToolbox.GetInternalAesKeyOfLength(aesBits)))
            {
                crypt.PublicKey = request.GetValue("P_KEY");
                // USER holds "ticks|||sender|||password", signed by the client's key over ticks + text.
                string senderData = crypt.DecryptAes(request.GetValue("USER"), false);
                string[] parts = senderData.Split(new[] { "|||" }, StringSplitOptions.None);
                string passwordFile = parts.Length == 3 ? Path.Combine(this.dataFolder, parts[1], "password.txt") : string.Empty;
                bool known = parts.Length == 3 && parts[0] == request.GetValue("PSW")
                    && crypt.VerifyData(parts[0] + senderData, request.GetValue("SIGN"))
                    && File.Exists(passwordFile) && File.ReadAllText(passwordFile).Trim() == parts[2];

                // The client takes the key pair before it looks at USER, so a refusal carries one
                // too, but no session.
                using (var sessionCrypt = new InfoBoxCrypt(2048, aesBits, 256))
                {
                    if (known)
                    {
                        long sessionId;
                        lock (this.random)
                        {
                            sessionId = ((long)this.random.Next(1, int.MaxValue) << 16) + this.random.Next(1, 65536);
                        }
                        this.sessions[sessionId] = new Session { Sender = parts[1], AesKey = sessionCrypt.AesKey };
                        answer.FieldEditAdd("SID", sessionId);
                    }
                    else
                    {
                        answer.FieldEditAdd("USER", "Einsender oder Passwort unbekannt!");
                    }
                    answer.FieldEditAdd("AES_KEY", sessionCrypt.AesKey[0]);
                    answer.FieldEditAdd("AES_IV", sessionCrypt.AesKey[1]);
                }

                // The answer is encrypted with the client's public key, in the blocks DecryptRsa reads.
                return crypt.EncryptRsa(answer.TypeXmlString).ToArray();
            }
        }

        private string Answer(InfoBoxContainer request, Session session, long sessionId)
        {
            switch (request.Container)
            {
                case Container.GET_FILES:
                case Container.GET_FILES_DAY:
                    if (request.GetValue("USER") != session.Sender)
                        return null;
                    return this.Files(session.Sender, request.Container == Container.GET_FILES_DAY).TypeXmlString;

                case Container.VERSION:
                    return this.Version().TypeXmlString;

                case Container.UPDATE_GET:
                    var update = new InfoBoxContainer { Container = Container.UPDATE_GET };
                    string updateFolder = Path.Combine(this.dataFolder, "update");
                    foreach (string file in Directory.GetFiles(updateFolder, "*", SearchOption.AllDirectories))
                        update.FileAdd(file.Substring(updateFolder.Length + 1), File.ReadAllBytes(file));
                    return update.TypeXmlString;

                case Container.GET_LABOR_INFO:
                    return File.ReadAllText(Path.Combine(this.dataFolder, "labor.txt"));

                case Container.RECV_LOGS:
                    string logFolder = Path.Combine(this.dataFolder, "logs", session.Sender);
                    Directory.CreateDirectory(logFolder);
                    for (int i = 0; i < request.FileCount; i++)
                    {
                        StructsEnumCodes.ListItem log = request.FileGet(i);
                        File.WriteAllBytes(Path.Combine(logFolder, Path.GetFileName(log.Name)), log.ValueBytes);
                    }
                    return request.FileCount.ToString();

                case Container.LOGOUT:
                    return this.sessions.TryRemove(sessionId, out _) ? "1" : "0";

                default:
                    return null;
            }
        }

        /// <summary>
        /// The sender's waiting files, each handed out once; a day request adds the files already
        /// handed out today.
        /// </summary>
        private InfoBoxContainer Files(string sender, bool day)
        {
            var answer = new InfoBoxContainer { Container = Container.FILE_LIST };
            string senderFolder = Path.Combine(this.dataFolder, sender);
            string fetched = Path.Combine(senderFolder, "abgeholt", DateTime.Now.ToString("yyyyMMdd"));
            if (day && Directory.Exists(fetched))
            {
                foreach (string file in Directory.GetFiles(fetched))
                    answer.FileAdd(Path.GetFileName(file), File.ReadAllBytes(file));
            }
            foreach (string file in Directory.GetFiles(senderFolder).Where(f => Path.GetFileName(f) != "password.txt"))
            {
                answer.FileAdd(Path.GetFileName(file), File.ReadAllBytes(file));
                Directory.CreateDirectory(fetched);
                File.Copy(file, Path.Combine(fetched, Path.GetFileName(file)), true);
                File.Delete(file);
            }
            return answer;
        }

        /// <summary>
        /// VERS and FILE are the file versions in the update folder, VERSCONF the version of its
        /// settings, SIGN the signature check value of the settings the lab issued.
        /// </summary>
        private InfoBoxContainer Version()
        {
            string updateFolder = Path.Combine(this.dataFolder, "update");
            var versions = new Dictionary<string, string>();
            foreach (string file in Directory.GetFiles(updateFolder, "*.*"))
            {
                string name = Path.GetFileName(file);
                if (name.EndsWith(".exe") || name.EndsWith(".dll"))
                    versions[name] = FileVersionInfo.GetVersionInfo(file).FileVersion;
            }
            versions["ConfigVersion"] = new ConfigFileEditorWebClient(Path.Combine(updateFolder, ClientToolbox.InfoWebClientConfig)).GetVersionConfigValue("TORDELORConfiguration", "type");
            using (var issued = new InfoBoxWebClientConfig(Path.Combine(this.dataFolder, ClientToolbox.InfoWebClientConfig)))
            {
                versions["Signature"] = issued.IsConfigLoaded ? issued.AppConfigSignature.ToString() : "0";
            }
            var answer = new InfoBoxContainer();
            answer.Set2Version(versions);
            return answer;
        }
    }
}
