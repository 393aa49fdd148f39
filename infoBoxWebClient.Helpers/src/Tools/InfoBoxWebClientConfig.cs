/*
 * Holds every client setting in one backing field, fills it from the config file through
 * ConfigFileEditorWebClient, lets command-line values override it, and writes it back with
 * SaveConfig. The constructor chooses the file path and calls LoadConfig. LoadConfig checks the
 * lab signature against the stored public key and returns false before reading any other setting
 * if that check fails. The Text properties turn strings from the file or the command line into
 * typed values with fixed fallbacks, and the path setters add a trailing separator. The password
 * is RSA-decrypted on load and encrypted again on save with the crypt object created by the last
 * LoadConfig.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
	public class InfoBoxWebClientConfig : IDisposable
	{
		/// <summary>
		/// Backing store for all settings; every property below reads and writes its members
		/// directly, and LoadConfig passes one member by ref.
		/// </summary>
		private StructsEnumCodes.ConfigItems configItems;
		private bool disposedValue;
		private readonly AssemblyInfo assemblyInfo = new AssemblyInfo();
		/// <summary>
		/// Released by Dispose and replaced on every full LoadConfig, so it holds only the keys
		/// that load set, plus the private key SaveConfig sets again.
		/// </summary>
		private InfoBoxCrypt infoBoxCrypt = new InfoBoxCrypt();

		/// <summary>
		/// The proxy setters accept any string; nothing in this class checks values against these
		/// two lists.
		/// </summary>
		public readonly List<string> ProxyTransportTypeList = new List<string>() { "None", "Transport", "Message", "TransportWithMessageCredential", "TransportCredentialOnly" };
		public readonly List<string> ProxyCredentialTypeList = new List<string>() { "None", "Basic", "Digest", "Ntlm", "Windows" };

		/// <summary>
		/// An empty path makes the other constructor fall back to AssemblyInfo.ConfigPath.
		/// </summary>
		public InfoBoxWebClientConfig() : this(string.Empty)
		{
		}

		/// <summary>
		/// Construction never fails on a bad signature or missing key; it only leaves
		/// IsConfigLoaded false, so callers must check that flag.
		/// </summary>
		public InfoBoxWebClientConfig(string filePath)
		{
			CallStart = false;
			CallStop = false;
			CallSilent = false;
			CallIfLdtNo = false;
			CallForceUpdate = false;

			// A path that does not exist is not an error: the fallback path is used instead.
			if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
			{
				configItems.FilePath = filePath;
			}
			else
			{
				configItems.FilePath = assemblyInfo.ConfigPath;
			}

			// IsConfigLoaded is still false here, so LoadConfig does the full read instead of
			// returning early.
			IsConfigLoaded = LoadConfig();
		}

		/// <summary>
		/// The only resource released is infoBoxCrypt; a second call does nothing because
		/// disposedValue is already true.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					infoBoxCrypt.Dispose();
				}

				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the exact spellings "true", "True", "false" and "False" are recognised; "TRUE", "
		/// true" or null all give defaultValue, so "TRUE" with a default of false yields false.
		/// </summary>
		private static bool ParseBool(string value, bool defaultValue)
		{
			switch (value)
			{
				case "true":
				case "True":
					return true;
				case "false":
				case "False":
					return false;
				default:
					return defaultValue;
			}
		}

		/// <summary>
		/// A path that does not exist is silently ignored and the old path kept; setting it does
		/// not reload anything.
		/// </summary>
		public string FilePath
		{
			get { return configItems.FilePath; }
			set
			{
				if (File.Exists(value))
				{
					configItems.FilePath = value;
				}
			}
		}

		public string ProxyCredentialType
		{
			get { return configItems.ProxyCredentialType; }
			set { configItems.ProxyCredentialType = value; }
		}

		public string ProxyTransportMode
		{
			get { return configItems.ProxyTransportMode; }
			set { configItems.ProxyTransportMode = value; }
		}

		public string ProxyAdress
		{
			get { return configItems.ProxyAdress; }
			set { configItems.ProxyAdress = value; }
		}

		public bool ProxyUseDefault
		{
			get { return configItems.ProxyUseDefault; }
			set { configItems.ProxyUseDefault = value; }
		}

		/// <summary>
		/// Getter writes "True" or "False" through bool.ToString, which ParseBool reads back, so a
		/// save and reload round-trips the value.
		/// </summary>
		public string ProxyUseDefaultText
		{
			get { return configItems.ProxyUseDefault.ToString(); }
			set { configItems.ProxyUseDefault = ParseBool(value, false); }
		}

		public bool ParamFileDelete
		{
			get { return configItems.ParamFileDelete; }
			set { configItems.ParamFileDelete = value; }
		}

		public bool ParamArchivTimestamp
		{
			get { return configItems.ParamArchivTimestamp; }
			set { configItems.ParamArchivTimestamp = value; }
		}

		public string ParamFileDeleteText
		{
			get { return configItems.ParamFileDelete.ToString(); }
			set { configItems.ParamFileDelete = ParseBool(value, false); }
		}

		public string ParamArchivTimestampText
		{
			get { return configItems.ParamArchivTimestamp.ToString(); }
			set { configItems.ParamArchivTimestamp = ParseBool(value, false); }
		}

		public bool ParamAutoUpdate
		{
			get { return configItems.ParamAutoUpdate; }
			set { configItems.ParamAutoUpdate = value; }
		}

		public string ParamAutoUpdateText
		{
			get { return configItems.ParamAutoUpdate.ToString(); }
			set { configItems.ParamAutoUpdate = ParseBool(value, false); }
		}

		public string ParamEinsender
		{
			get { return configItems.ParamEinsender; }
			set { configItems.ParamEinsender = value; }
		}

		public string ParamIpLabor
		{
			get { return configItems.ParamIpLabor; }
			set { configItems.ParamIpLabor = value; }
		}

		public string ParamIpLaborShort
		{
			get
			{
				Uri current = new Uri(configItems.ParamIpLabor);
				return string.Concat(current.Scheme, "://", current.Host, ":", current.Port);
			}
			set
			{
				Uri current = new Uri(configItems.ParamIpLabor);
				Uri changed = new Uri(ClientToolbox.FixUri(value));
				configItems.ParamIpLabor = string.Concat(changed.Scheme, "://", changed.Host, ":", changed.Port, current.AbsolutePath);
			}
		}

		public string ParamPasswort
		{
			get { return configItems.ParamPasswort; }
			set { configItems.ParamPasswort = value; }
		}

		public string ParamLaborInfoKundenRTF
		{
			get { return configItems.ParamLaborInfoKundenRTF; }
		}

		public string ParamLaborInfoSecureSignatur
		{
			get { return configItems.ParamLaborInfoSecureSignatur; }
		}

		public string ParamLaborInfoKundenNr
		{
			get { return configItems.ParamLaborInfoKundenNr; }
		}

		public string ParamSavePfad
		{
			get { return configItems.ParamSavePfad; }
			set
			{
				configItems.ParamSavePfad = value;
				// A trailing directory separator (a backslash on Windows) is always added, so an
				// empty value becomes a bare separator; null throws NullReferenceException.
				if (!configItems.ParamSavePfad.EndsWith(Path.DirectorySeparatorChar.ToString()))
				{
					configItems.ParamSavePfad = configItems.ParamSavePfad + Path.DirectorySeparatorChar;
				}
			}
		}

		public string ParamRenameLDT2Name
		{
			get { return configItems.ParamRenameLDT2Name; }
			set { configItems.ParamRenameLDT2Name = value; }
		}

		/// <summary>
		/// Any text that is not an integer falls back to 30 days: "abc" gives 30, while "-5" is
		/// stored as -5 because only parsing is checked.
		/// </summary>
		public string ParamArchivDauer
		{
			get { return configItems.ParamArchivDauer.ToString(); }
			set
			{
				int days;
				if (int.TryParse(value, out days))
				{
					configItems.ParamArchivDauer = days;
					return;
				}

				configItems.ParamArchivDauer = 30;
			}
		}

		public string ParamLogPfad
		{
			get { return configItems.ParamLogPfad; }
			set
			{
				configItems.ParamLogPfad = value;
				// Same separator rule as ParamSavePfad, so a null value throws here as well.
				if (!configItems.ParamLogPfad.EndsWith(Path.DirectorySeparatorChar.ToString()))
				{
					configItems.ParamLogPfad = configItems.ParamLogPfad + Path.DirectorySeparatorChar;
				}
			}
		}

		public string ParamLabLogo
		{
			get { return configItems.ParamLabLogo; }
			set { configItems.ParamLabLogo = value; }
		}

		public string ParamArchivPfad
		{
			get { return configItems.ParamArchivPfad; }
			set
			{
				configItems.ParamArchivPfad = value;
				// Unlike the other paths, a null or empty value is kept as is, without a
				// separator.
				if (!string.IsNullOrEmpty(value) && !configItems.ParamArchivPfad.EndsWith(Path.DirectorySeparatorChar.ToString()))
				{
					configItems.ParamArchivPfad = configItems.ParamArchivPfad + Path.DirectorySeparatorChar;
				}
			}
		}

		public int ParamBitRateRsa
		{
			get { return configItems.ParamBitRateRsa; }
			set { configItems.ParamBitRateRsa = value; }
		}

		/// <summary>
		/// Only the four listed sizes are kept; any other text, such as "3072", becomes 2048. The
		/// int property ParamBitRateRsa above does no such check.
		/// </summary>
		public string ParamBitRateRsaText
		{
			get { return configItems.ParamBitRateRsa.ToString(); }
			set
			{
				switch (value)
				{
					case "512":
						configItems.ParamBitRateRsa = 512;
						return;
					case "1024":
						configItems.ParamBitRateRsa = 1024;
						return;
					case "2048":
						configItems.ParamBitRateRsa = 2048;
						return;
					case "4096":
						configItems.ParamBitRateRsa = 4096;
						return;
					default:
						configItems.ParamBitRateRsa = 2048;
						return;
				}
			}
		}

		public int ParamBitRateAes
		{
			get { return configItems.ParamBitRateAes; }
			set { configItems.ParamBitRateAes = value; }
		}

		/// <summary>
		/// Only "128" and "256" are recognised; anything else, such as "192", becomes 256.
		/// </summary>
		public string ParamBitRateAesText
		{
			get { return configItems.ParamBitRateAes.ToString(); }
			set
			{
				switch (value)
				{
					case "128":
						configItems.ParamBitRateAes = 128;
						return;
					case "256":
						configItems.ParamBitRateAes = 256;
						return;
					default:
						configItems.ParamBitRateAes = 256;
						return;
				}
			}
		}

		public int ParamBitRateSha
		{
			get { return configItems.ParamBitRateSha; }
			set { configItems.ParamBitRateSha = value; }
		}

		/// <summary>
		/// Only "256", "384" and "512" are recognised; anything else, such as "1024", becomes 256.
		/// </summary>
		public string ParamBitRateShaText
		{
			get { return configItems.ParamBitRateSha.ToString(); }
			set
			{
				switch (value)
				{
					case "256":
						configItems.ParamBitRateSha = 256;
						return;
					case "384":
						configItems.ParamBitRateSha = 384;
						return;
					case "512":
						configItems.ParamBitRateSha = 512;
						return;
					default:
						configItems.ParamBitRateSha = 256;
						return;
				}
			}
		}

		public bool ParamShowProxy
		{
			get { return configItems.ParamShowProxy; }
			set { configItems.ParamShowProxy = value; }
		}

		public string ParamShowProxyText
		{
			get { return configItems.ParamShowProxy.ToString(); }
			set { configItems.ParamShowProxy = ParseBool(value, false); }
		}

		/// <summary>
		/// The value is stored only when it differs and is passed through GetCheckedLogLevel first,
		/// so the stored text may not equal what was assigned.
		/// </summary>
		public string ParamLogLevel
		{
			get { return configItems.ParamLogLevel; }
			set
			{
				if (configItems.ParamLogLevel != value)
				{
					configItems.ParamLogLevel = ClientToolbox.GetCheckedLogLevel(value);
				}
			}
		}

		public string ParamRemoteMaintenance
		{
			get { return configItems.ParamRemoteMaintenance; }
			set { configItems.ParamRemoteMaintenance = value; }
		}

		/// <summary>
		/// Unlike the other Text setters, unrecognised text falls back to true here: "yes" gives
		/// true.
		/// </summary>
		public string ParamTagesabrufText
		{
			get { return configItems.ParamTagesabruf.ToString(); }
			set { configItems.ParamTagesabruf = ParseBool(value, true); }
		}

		public bool ParamTagesabruf
		{
			get { return configItems.ParamTagesabruf; }
			set { configItems.ParamTagesabruf = value; }
		}

		/// <summary>
		/// The Call flags are never read from or written to the file; the constructor resets them
		/// to false.
		/// </summary>
		public bool CallStart
		{
			get { return configItems.CallStart; }
			set { configItems.CallStart = value; }
		}

		public bool CallStop
		{
			get { return configItems.CallStop; }
			set { configItems.CallStop = value; }
		}

		public bool CallSilent
		{
			get { return configItems.CallSilent; }
			set { configItems.CallSilent = value; }
		}

		public bool CallIfLdtNo
		{
			get { return configItems.CallIfLdtNo; }
			set { configItems.CallIfLdtNo = value; }
		}

		public bool CallForceUpdate
		{
			get { return configItems.CallForceUpdate; }
			set { configItems.CallForceUpdate = value; }
		}

		/// <summary>
		/// Set by LoadCommandlineConfig whenever it changes a value; SaveConfig does not write it.
		/// </summary>
		public bool LockConfig
		{
			get { return configItems.LockConfig; }
			set { configItems.LockConfig = value; }
		}

		public string AppVersion
		{
			get { return configItems.AppVersion; }
			set { configItems.AppVersion = value; }
		}

		public string AppConfigVersion
		{
			get { return configItems.AppConfigVersion; }
			set { configItems.AppConfigVersion = value; }
		}

		/// <summary>
		/// Computed at the end of LoadConfig from a hash of the lab signature.
		/// </summary>
		public int AppConfigSignature
		{
			get { return configItems.AppConfigSignature; }
			set { configItems.AppConfigSignature = value; }
		}

		public long SessionId
		{
			get { return configItems.SessionId; }
			set { configItems.SessionId = value; }
		}

		public string SessionRsaPublicKey
		{
			get { return configItems.SessionRsaPublicKey; }
			set { configItems.SessionRsaPublicKey = value; }
		}

		public string SessionRsaPrivateKey
		{
			get { return configItems.SessionRsaPrivateKey; }
			set { configItems.SessionRsaPrivateKey = value; }
		}

		public string SessionAesKey
		{
			get { return configItems.SessionAesKey; }
			set { configItems.SessionAesKey = value; }
		}

		public string SessionAesIv
		{
			get { return configItems.SessionAesIv; }
			set { configItems.SessionAesIv = value; }
		}

		public int SessionAesKeySize
		{
			get { return configItems.SessionAesKeySize; }
			set { configItems.SessionAesKeySize = value; }
		}

		public int SessionShaKeySize
		{
			get { return configItems.SessionShaKeySize; }
			set { configItems.SessionShaKeySize = value; }
		}

		public bool IsConfigLoaded { get; private set; }

		/// <summary>
		/// Clearing the flag forces LoadConfig to read the file again; if that load fails, the flag
		/// stays false.
		/// </summary>
		public bool ReloadConfig()
		{
			IsConfigLoaded = false;
			return LoadConfig();
		}

		/// <summary>
		/// Returns at once when already loaded. Otherwise it verifies the signature, then reads the
		/// settings, and sets IsConfigLoaded only after every step has succeeded.
		/// </summary>
		public bool LoadConfig()
		{
			if (IsConfigLoaded)
			{
				return true;
			}

			ConfigFileEditorWebClient editor = new ConfigFileEditorWebClient(configItems.FilePath);
			// Each load starts with a fresh crypt object that holds only the keys set below; the
			// previous one is released.
			infoBoxCrypt?.Dispose();
			infoBoxCrypt = new InfoBoxCrypt();

			// A non-empty signature goes through Utf8ToUtf16 before it is stored and used in the
			// check below.
			string signature = editor.GetConfigValue("LaborInfoSecure", "Signatur");
			if (signature.Length != 0)
			{
				signature = TordelorConvert.Utf8ToUtf16(signature);
			}

			configItems.ParamLaborInfoSecureSignatur = signature;
			configItems.ParamLaborInfoKundenRTF = editor.GetConfigValue("LaborInfo", "KundenRTF");
			configItems.ParamLaborInfoKundenNr = editor.GetConfigValue("LaborInfo", "KundenNr");

			// The signature, RTF and customer-number members were already overwritten above, so an
			// early false return leaves them updated while the other settings keep their old
			// values.
			string publicKey = editor.GetConfigValue("LaborInfoSecure", "P_K");
			if (publicKey.Length == 0)
			{
				TordelorMessageBox.ShowError("Die Labor-Signatur konnte nicht in der Konfiguration gefunden werden.");
				return false;
			}

			infoBoxCrypt.PublicKey = publicKey;
			// The reference key combines the public key, customer number and RTF text; the
			// signature must verify against it, or an error is shown and loading stops.
			string referenceKey = InfoBoxCrypt.GetSignatureReferenceKey(publicKey, configItems.ParamLaborInfoKundenNr, configItems.ParamLaborInfoKundenRTF);
			if (!infoBoxCrypt.VerifyData(referenceKey, configItems.ParamLaborInfoSecureSignatur))
			{
				TordelorMessageBox.ShowError("Die Labor-Signatur konnte nicht verifiziert werden.");
				return false;
			}

			// The private key is set only after verification, and the password decryption further
			// down depends on it.
			infoBoxCrypt.PrivateKey = ClientToolbox.RsaDefaultKey;

			// The Text setters map the file values to allowed sizes; the checks below then raise
			// any size under its default. A file value of 512 is replaced by DefaultRsaKeySize
			// whenever that default is larger.
			ParamBitRateRsaText = editor.GetConfigValue("Bitrate_RSA", "Wert", ClientToolbox.DefaultRsaKeySize.ToString());
			ParamBitRateAesText = editor.GetConfigValue("Bitrate_AES", "Wert", ClientToolbox.DefaultAesKeySize.ToString());
			ParamBitRateShaText = editor.GetConfigValue("Bitrate_SHA", "Wert", ClientToolbox.DefaultShaKeySize.ToString());

			if (ParamBitRateRsa < ClientToolbox.DefaultRsaKeySize)
			{
				ParamBitRateRsa = ClientToolbox.DefaultRsaKeySize;
			}

			if (ParamBitRateAes < ClientToolbox.DefaultAesKeySize)
			{
				ParamBitRateAes = ClientToolbox.DefaultAesKeySize;
			}

			if (ParamBitRateSha < ClientToolbox.DefaultShaKeySize)
			{
				ParamBitRateSha = ClientToolbox.DefaultShaKeySize;
			}

			// These defaults depend on the process working directory, not the executable folder;
			// each path setter then adds a trailing separator.
			string currentDirectory = Directory.GetCurrentDirectory();
			// Each value falls back to the default given here when the file has none; the path
			// defaults build on the working directory captured above.
			ParamEinsender = editor.GetConfigValue("Einsender", "Wert", "99999");
			ParamSavePfad = editor.GetConfigValue("SavePfad", "Wert", Path.Combine(currentDirectory, "eingang"));
			ParamArchivPfad = editor.GetConfigValue("ArchivPfad", "Wert", Path.Combine(Directory.GetCurrentDirectory(), "archiv"));
			ParamArchivDauer = editor.GetConfigValue("ArchivDauer", "Wert", "30");
			ParamLogPfad = editor.GetConfigValue("LogPfad", "Wert", Path.Combine(Directory.GetCurrentDirectory(), "log"));
			ParamFileDeleteText = editor.GetConfigValue("FileDelete", "Wert", "False");
			ParamArchivTimestampText = editor.GetConfigValue("ArchivTimestamp", "Wert", "False");
			ParamAutoUpdateText = editor.GetConfigValue("AutoUpdate", "Wert", "False");
			ParamLabLogo = editor.GetConfigValue("LabLogo", "Wert", string.Empty);
			ParamShowProxyText = editor.GetConfigValue("Proxy", "Wert", "False");
			ParamLogLevel = editor.GetConfigValue("LogLevel", "Wert", string.Empty);
			ParamRemoteMaintenance = editor.GetConfigValue("RemoteMaintenance", "Wert", string.Empty);
			ParamRenameLDT2Name = editor.GetConfigValue("RenameLDT2Name", "Wert", string.Empty);
			ParamTagesabrufText = editor.GetConfigValue("Tagesabruf", "Wert", "True");

			// The proxy values are read without defaults; the text form of ProxyUseDefault falls
			// back to false when it is not recognised.
			ProxyAdress = editor.GetProxyConfigValue("ProxyAddress", "proxyaddress");
			ProxyTransportMode = editor.GetProxyConfigValue("TransModus", "mode");
			ProxyCredentialType = editor.GetProxyConfigValue("CredentialType", "proxyCredentialType");
			ProxyUseDefaultText = editor.GetProxyConfigValue("ProxyUseDefault", "usesystemdefault");

			// A non-empty stored password is converted, wrapped in a one-item list and
			// RSA-decrypted; an empty one stays empty.
			string password = editor.GetConfigValue("Passwort", "Wert");
			if (password.Length != 0)
			{
				password = TordelorConvert.Utf8ToUtf16(password);
				List<string> encrypted = new List<string>() { password };
				password = infoBoxCrypt.DecryptRsa(encrypted, true);
			}

			ParamPasswort = password;
			ParamIpLabor = editor.GetIpConfigValue("ServiceHTTPS", "address");
			AppVersion = new AssemblyInfo().Version;
			AppConfigVersion = editor.GetVersionConfigValue("TORDELORConfiguration", "type");

			// The signature text is turned into bytes and hashed with ShaKey; the first four bytes
			// of the hash are read as an Int32 and made non-negative.
			byte[] signatureBytes = TordelorConvert.TextString2ByteArray(ref configItems.ParamLaborInfoSecureSignatur);
			byte[] hash = infoBoxCrypt.ShaKey.ComputeHash(signatureBytes);
			AppConfigSignature = Math.Abs(BitConverter.ToInt32(hash, 0));

			// Reached only when every step above succeeded, so a later LoadConfig call returns
			// early.
			IsConfigLoaded = true;
			return true;
		}

		/// <summary>
		/// An empty dictionary returns false and changes nothing. Each key that is present with a
		/// non-empty value overrides the loaded setting and sets LockConfig; missing or empty keys
		/// keep the file values.
		/// </summary>
		public bool LoadCommandlineConfig(ref Dictionary<string, string> commandlineParameters)
		{
			if (commandlineParameters.Count <= 0)
			{
				return false;
			}

			if (commandlineParameters.ContainsKey("BITRATE_RSA") && commandlineParameters["BITRATE_RSA"].Length != 0)
			{
				ParamBitRateRsaText = commandlineParameters["BITRATE_RSA"];
				LockConfig = true;
			}

			if (commandlineParameters.ContainsKey("BITRATE_AES") && commandlineParameters["BITRATE_AES"].Length != 0)
			{
				ParamBitRateAesText = commandlineParameters["BITRATE_AES"];
				LockConfig = true;
			}

			if (commandlineParameters.ContainsKey("BITRATE_SHA") && commandlineParameters["BITRATE_SHA"].Length != 0)
			{
				ParamBitRateShaText = commandlineParameters["BITRATE_SHA"];
				LockConfig = true;
			}

			// Raising a size that is under its default also locks the config, even when no bitrate
			// key was given.
			if (ParamBitRateRsa < ClientToolbox.DefaultRsaKeySize)
			{
				ParamBitRateRsa = ClientToolbox.DefaultRsaKeySize;
				LockConfig = true;
			}

			if (ParamBitRateAes < ClientToolbox.DefaultAesKeySize)
			{
				ParamBitRateAes = ClientToolbox.DefaultAesKeySize;
				LockConfig = true;
			}

			if (ParamBitRateSha < ClientToolbox.DefaultShaKeySize)
			{
				ParamBitRateSha = ClientToolbox.DefaultShaKeySize;
				LockConfig = true;
			}

			if (commandlineParameters.ContainsKey("EINSENDER") && commandlineParameters["EINSENDER"].Length != 0)
			{
				ParamEinsender = commandlineParameters["EINSENDER"];
				LockConfig = true;
			}

			// The value is stored as given and then treated like the decrypted password from the
			// file, so SaveConfig encrypts it.
			if (commandlineParameters.ContainsKey("PASSWORT") && commandlineParameters["PASSWORT"].Length != 0)
			{
				ParamPasswort = commandlineParameters["PASSWORT"];
				LockConfig = true;
			}

			if (commandlineParameters.ContainsKey("SAVEPFAD") && commandlineParameters["SAVEPFAD"].Length != 0)
			{
				ParamSavePfad = commandlineParameters["SAVEPFAD"];
				LockConfig = true;
			}

			if (commandlineParameters.ContainsKey("ARCHIVPFAD") && commandlineParameters["ARCHIVPFAD"].Length != 0)
			{
				ParamArchivPfad = commandlineParameters["ARCHIVPFAD"];
				LockConfig = true;
			}

			if (commandlineParameters.ContainsKey("ARCHIVDAUER") && commandlineParameters["ARCHIVDAUER"].Length != 0)
			{
				ParamArchivDauer = commandlineParameters["ARCHIVDAUER"];
				LockConfig = true;
			}

			if (commandlineParameters.ContainsKey("LOGPFAD") && commandlineParameters["LOGPFAD"].Length != 0)
			{
				ParamLogPfad = commandlineParameters["LOGPFAD"];
				LockConfig = true;
			}

			if (commandlineParameters.ContainsKey("FILEDELETE") && commandlineParameters["FILEDELETE"].Length != 0)
			{
				ParamFileDeleteText = commandlineParameters["FILEDELETE"];
				LockConfig = true;
			}

			if (commandlineParameters.ContainsKey("ARCHIVTIMESTAMP") && commandlineParameters["ARCHIVTIMESTAMP"].Length != 0)
			{
				ParamArchivTimestampText = commandlineParameters["ARCHIVTIMESTAMP"];
				LockConfig = true;
			}

			if (commandlineParameters.ContainsKey("AUTOUPDATE") && commandlineParameters["AUTOUPDATE"].Length != 0)
			{
				ParamAutoUpdateText = commandlineParameters["AUTOUPDATE"];
				LockConfig = true;
			}

			if (commandlineParameters.ContainsKey("PROXY") && commandlineParameters["PROXY"].Length != 0)
			{
				ParamShowProxyText = commandlineParameters["PROXY"];
				LockConfig = true;
			}

			if (commandlineParameters.ContainsKey("LABLOGO") && commandlineParameters["LABLOGO"].Length != 0)
			{
				ParamLabLogo = commandlineParameters["LABLOGO"];
				LockConfig = true;
			}

			if (commandlineParameters.ContainsKey("LOGLEVEL") && commandlineParameters["LOGLEVEL"].Length != 0)
			{
				ParamLogLevel = commandlineParameters["LOGLEVEL"];
				LockConfig = true;
			}

			if (commandlineParameters.ContainsKey("REMOTEMAINTENANCE") && commandlineParameters["REMOTEMAINTENANCE"].Length != 0)
			{
				ParamRemoteMaintenance = commandlineParameters["REMOTEMAINTENANCE"];
				LockConfig = true;
			}

			if (commandlineParameters.ContainsKey("RENAMELDT2NAME") && commandlineParameters["RENAMELDT2NAME"].Length != 0)
			{
				ParamRenameLDT2Name = commandlineParameters["RENAMELDT2NAME"];
				LockConfig = true;
			}

			if (commandlineParameters.ContainsKey("TAGESABRUF") && commandlineParameters["TAGESABRUF"].Length != 0)
			{
				ParamTagesabrufText = commandlineParameters["TAGESABRUF"];
				LockConfig = true;
			}

			// The config version is re-read from the file with a new editor, not taken from the
			// last load.
			AppVersion = new AssemblyInfo(Assembly.GetExecutingAssembly()).Version;
			AppConfigVersion = new ConfigFileEditorWebClient(configItems.FilePath).GetVersionConfigValue("TORDELORConfiguration", "type");
			return true;
		}

		/// <summary>
		/// Writes the editable settings and the password, encrypted, back into the file; the
		/// LaborInfo values and the signature are not written. It always returns true, and nothing
		/// reaches disk until editor.SaveConfig at the end.
		/// </summary>
		public bool SaveConfig()
		{
			ConfigFileEditorWebClient editor = new ConfigFileEditorWebClient(configItems.FilePath);
			// The private key is set again because SaveConfig can run without a successful load
			// having set it on the current crypt object.
			infoBoxCrypt.PrivateKey = ClientToolbox.RsaDefaultKey;

			List<string> encryptedPassword = infoBoxCrypt.EncryptRsa(ParamPasswort);
			// Only the first element of the result is written; an empty result gets an empty
			// string, so index 0 below always exists.
			if (encryptedPassword.Count > 0)
			{
				encryptedPassword[0] = TordelorConvert.Utf16ToUtf8(encryptedPassword[0]);
			}
			else
			{
				encryptedPassword.Add(string.Empty);
			}

			editor.SetConfigValue("Bitrate_RSA", "Wert", ParamBitRateRsaText);
			editor.SetConfigValue("Bitrate_AES", "Wert", ParamBitRateAesText);
			editor.SetConfigValue("Bitrate_SHA", "Wert", ParamBitRateShaText);
			editor.SetConfigValue("Einsender", "Wert", ParamEinsender);
			editor.SetConfigValue("SavePfad", "Wert", ParamSavePfad);
			editor.SetConfigValue("Passwort", "Wert", encryptedPassword[0]);
			editor.SetConfigValue("ArchivPfad", "Wert", ParamArchivPfad);
			editor.SetConfigValue("ArchivDauer", "Wert", ParamArchivDauer);
			editor.SetConfigValue("LogPfad", "Wert", ParamLogPfad);
			editor.SetConfigValue("FileDelete", "Wert", ParamFileDeleteText);
			editor.SetConfigValue("ArchivTimestamp", "Wert", ParamArchivTimestampText);
			editor.SetConfigValue("AutoUpdate", "Wert", ParamAutoUpdateText);
			editor.SetConfigValue("LabLogo", "Wert", ParamLabLogo);
			editor.SetConfigValue("Proxy", "Wert", ParamShowProxyText);
			editor.SetConfigValue("LogLevel", "Wert", ParamLogLevel);
			editor.SetConfigValue("RemoteMaintenance", "Wert", ParamRemoteMaintenance);
			// The binding is always written as wsHttpBinding, whatever the file held before.
			editor.SetIpConfigValue("ServiceHTTPS", "binding", "wsHttpBinding");
			editor.SetIpConfigValue("ServiceHTTPS", "address", ParamIpLabor);
			editor.SetConfigValue("RenameLDT2Name", "Wert", ParamRenameLDT2Name);
			editor.SetConfigValue("Tagesabruf", "Wert", ParamTagesabrufText);

			// The proxy settings are written only when an address exists and ParamShowProxy is
			// true; otherwise the address attribute is removed. For example, ParamShowProxy true
			// with an empty address removes it.
			if (!string.IsNullOrEmpty(ProxyAdress) && ParamShowProxy)
			{
				editor.SetProxyConfigValue("ProxyAddress", "proxyaddress", ClientToolbox.FixUri(ProxyAdress));
				editor.SetProxyConfigValue("ProxyUseDefault", "usesystemdefault", ProxyUseDefaultText);
				editor.SetProxyConfigValue("TransModus", "mode", ProxyTransportMode);
				editor.SetProxyConfigValue("CredentialType", "proxyCredentialType", ProxyCredentialType);
				editor.SetProxyConfigValue("ProxyEnable", "enabled", "True");
			}
			else
			{
				editor.DeleteProxyAdressAttribute();
			}

			editor.SaveConfig();
			return true;
		}

		/// <summary>
		/// Looks for the update copy at &lt;config
		/// folder&gt;/updates/tmp/&lt;InfoWebClientConfig&gt;. A missing local config shows a fatal
		/// message and returns false; a missing update copy asks Yes/No, and any answer other than
		/// Yes logs and returns false.
		/// </summary>
		public static bool CheckUserConfig(DateTime updateTimestamp)
		{
			FileInfo localConfig = new FileInfo(new AssemblyInfo().ConfigPath);
			string updateFolder = Path.Combine(Path.Combine(localConfig.Directory.FullName, "updates"), "tmp");
			FileInfo updateConfig = new FileInfo(Path.Combine(updateFolder, ClientToolbox.InfoWebClientConfig));

			if (!localConfig.Exists)
			{
				TordelorMessageBox.ShowFatal("Die lokale Konfigurationsdatei der Anwendung wurde nicht gefunden! Das Update kann nicht durchgeführt werden!");
				return false;
			}

			if (!updateConfig.Exists)
			{
				DialogResult answer = TordelorMessageBox.ShowWarning("Es wurde kein Update der Konfiguration gefunden! Möchten Sie trotzdem aktualisieren?", "Warnung", MessageBoxButtons.YesNo);
				if (answer != DialogResult.Yes)
				{
					ClientToolbox.Logger.Fatal("Update durch Benutzer abgebrochen...");
					return false;
				}
			}

			return true;
		}

		private string GetConfigNodeValue(XmlDocument xmlDoc, string xPath, string attr)
		{
			return GetConfigNodeValue(xmlDoc, xPath, attr, "");
		}

		/// <summary>
		/// Returns the attribute value, or defaultValue when the document, XPath or attribute name
		/// is null or the node or attribute is missing.
		/// </summary>
		private string GetConfigNodeValue(XmlDocument xmlDoc, string xPath, string attr, string defaultValue)
		{
			XmlNode node = null;
			XmlAttribute attribute = null;

			if (xmlDoc != null && xPath != null)
			{
				node = xmlDoc.SelectSingleNode(xPath);
			}

			if (node != null && attr != null)
			{
				// The Attributes indexer gives null for a missing attribute, which falls through
				// to defaultValue.
				attribute = node.Attributes[attr];
			}

			if (attribute != null)
			{
				return attribute.Value;
			}

			return defaultValue;
		}
	}
}
