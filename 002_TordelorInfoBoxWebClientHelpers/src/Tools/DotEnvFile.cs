namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Text;
    using System.Windows.Forms;
    using Reflection = System.Reflection;
    using Threading = System.Threading;

    public static class AssemblyConfig
    {
        #region Felder...
        private static System.Globalization.CultureInfo cultureInfo;
        #endregion

        #region Eigenschaften...
        public static string TestConnectionString { get; set; }
        #endregion
        #region Methoden...

        /// <summary>
        /// Liefert die Konfiguration für die übergebene Assembly. Wird keine Assembly 
        /// angegeben, wird die Entry-Assembly benutzt. Ansonsten wird versucht die 
        /// Konfiguration über den Aktuellen Client heraus zu finden.
        /// </summary>
        /// <param name="assembly">
        /// Assembly für die die Konfiguration zurückgeliefert werden soll. Wenn NULL,  
        /// dann wird die Konfiguration es aktuellen Consumers gesucht.
        /// </param>
        /// <returns>Konfigurationsobjekt.</returns>
        public static Configuration GetAssemblyConfig(Reflection.Assembly assembly)
        {
            // This is kept outside the try so that the error message can show the path that
            // failed, even if it is still empty.
            string path = string.Empty;

            try
            {
                // Wurde keine Assembly angegeben?
                if (assembly == null)
                {
                    // ClientToolbox.AppEntryType must be set before any config access. Otherwise
                    // this throws and ends in the catch.
                    assembly = ClientToolbox.AppEntryType.Assembly;
                }

                // Handelt es sich bei der Assembly um den Web-Service?
                if (assembly.GetName().Name == "InfoBoxWebService")
                {
                    // Pfad zur Originalkonfiguration ermitteln **************
                    if ((System.Reflection.Assembly.GetEntryAssembly() != null) &&
                        (System.Reflection.Assembly.GetEntryAssembly().GetName() != null) &&
                        (System.Reflection.Assembly.GetEntryAssembly().GetName().Name == "infoBoxWebService.Host"))
                    {
                        path = new AssemblyInfo(System.Reflection.Assembly.GetEntryAssembly()).Path;
                        return ConfigurationManager.OpenExeConfiguration(path);
                    }
                    else
                    {
                        // This branch applies when the service runs under a host other than the
                        // self-host, and opens web.config by the application's virtual path.
                        path = System.Web.Hosting.HostingEnvironment.ApplicationVirtualPath;
                        return System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration(path);
                    }
                }

                // Pfad zur Originalkonfiguration ermitteln ******************
                path = new AssemblyInfo(assembly).Path;
                return ConfigurationManager.OpenExeConfiguration(path);

            }
            catch (System.Exception ex)
            {
                // On any failure the error is logged and shown, and null is returned. Callers must
                // expect a null Configuration.
                ExceptionHandler.HandleException(new System.Exception(string.Format("(Fehlerhafter) Pfad zur Konfiguration: {0}", path), ex),
                        System.Reflection.MethodBase.GetCurrentMethod());
            }

            return null;
        }

        /// <summary>
        /// Liefert eine AppSetting aus der Konfiguration der Entry-Assembly 
        /// (i.A. IBExpress.exe bzw. die DLL in der IIS-Integration). Die AppSettings-Sektion wird in IBExpress.exe.config definiert.
        /// </summary>
        /// <param name="key">Muss aus dem Wertebereich aus AppSettingsKeys stammen.</param>
        /// <returns>AppSetting-Wert.</returns>
        public static string GetAppSettingFor(string key)
        {
            // The key and default go through the overload with the entry assembly. Without a
            // default, a missing key yields an empty string.
            return GetAppSettingFor(key, string.Empty, ClientToolbox.AppEntryType.Assembly);
        }

        /// <summary>
        /// Liefert eine AppSetting aus der Konfiguration der Entry-Assembly 
        /// (i.A. IBExpress.exe, bzw. die DLL in der IIS-Integration). Die AppSettings-Sektion wird in IBExpress.exe.config definiert. 
        /// </summary>
        /// <param name="key">Muss aus dem Wertebereich aus AppSettingsKeys stammen.</param>
        /// <param name="defaultValue">Wird zurückgeliefert wenn keine Konfiguration existiert.</param>
        /// <returns>AppSetting-Wert.</returns>
        public static string GetAppSettingFor(string key, string defaultValue)
        {
            return GetAppSettingFor(key, defaultValue, ClientToolbox.AppEntryType.Assembly);
        }

        /// <summary>
        /// Liefert eine AppSetting aus der Konfiguration der 
        /// Entry-Assembly (i.A. IBExpress.exe). Die AppSettings-
        /// Sektion wird in IBExpress.exe.config definiert.
        /// </summary>
        /// <param name="key">Muss aus dem Wertebereich aus AppSettingsKeys stammen.</param>
        /// <param name="defaultValue">Wird zurückgeliefert wenn keine Konfiguration existiert.</param>
        /// <param name="assembly">
        /// Assembly für die die Konfiguration zurückgeliefert werden soll. Wenn NULL,  
        /// dann wird die Konfiguration es aktuellen Consumers gesucht.
        /// </param>
        public static string GetAppSettingFor(string key, string defaultValue, Reflection.Assembly assembly)
        {
            try
            {
                if (!string.IsNullOrEmpty(key))
                {
                    Configuration config = GetAssemblyConfig(assembly);

                    // AppSettings Sektion vorhanden?
                    if ((config.AppSettings != null) && (config.AppSettings.Settings.Count > 0))
                    {
                        // Key vorhanden?
                        KeyValueConfigurationElement c = config.AppSettings.Settings[key];
                        if (c != null)
                        {
                            return c.Value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors, including a null config, are logged and shown. The default value is
                // still returned.
                ExceptionHandler.HandleException(ex, System.Reflection.MethodBase.GetCurrentMethod());
            }

            return defaultValue;
        }

        /// <summary>
        /// Setzt einen AppSetting-Wert in der Konfiguration der Entry-Assembly 
        /// (i.A. IBExpress.exe) Die AppSettings-Sektion wird in IBExpress.exe.config definiert.
        /// </summary>
        /// <param name="key">Muss aus dem Wertebereich aus AppSettingsKeys stammen.</param>
        /// <param name="value">Wert (String), der mit der Konfiguration (als Key) auf die Platte geschrieben werden soll.</param>
        public static void SetAppSettingFor(string key, string value)
        {
            SetAppSettingFor(key, value, null);
        }

        /// <summary>
        /// Setzt einen AppSetting-Wert in der Konfiguration der Entry-Assembly 
        /// (i.A. IBExpress.exe). Die AppSettings-Sektion wird in IBExpress.exe.config definiert. 
        /// </summary>
        /// <param name="key">Muss aus dem Wertebereich aus AppSettingsKeys stammen.</param>
        /// <param name="value">Wert (String), der mit der Konfiguration (als Key) auf die Platte geschrieben werden soll.</param>
        /// <param name="assembly">
        /// Assembly für die die Konfiguration zurückgeliefert werden soll. Wenn NULL,  
        /// dann wird die Konfiguration es aktuellen Consumers gesucht.
        /// </param>
        public static void SetAppSettingFor(string key, string value, Reflection.Assembly assembly)
        {
            if (!string.IsNullOrEmpty(key))
            {
                Configuration config = GetAssemblyConfig(assembly);

                // AppSettings Sektion vorhanden? (GetAssemblyConfig has shown its error and
                // returned null when the configuration could not be opened.)
                if (config != null && config.AppSettings != null)
                {
                    // Key vorhanden?
                    KeyValueConfigurationElement c = config.AppSettings.Settings[key];

                    // Null is stored as an empty string, so the comparison and Add below never see
                    // null.
                    if (string.IsNullOrEmpty(value))
                    {
                        value = string.Empty;
                    }

                    // An existing key is replaced by remove and add only when its value differs.
                    // An unchanged value leaves the entry as it is.
                    if ((c != null) && (c.Value != value))
                    {
                        config.AppSettings.Settings.Remove(key);
                        config.AppSettings.Settings.Add(key, value);
                    }
                    else if (c == null)
                    {
                        config.AppSettings.Settings.Add(key, value);
                    }

                    // Save runs for every non-empty key, whether or not anything was changed.
                    config.Save();
                }
            }
        }

        /// <summary>
        /// Versucht einen Connection String aus der Consumer Assembly heraus zu lesen.
        /// </summary>
        /// <param name="name">Connection-String-Name.</param>
        /// <param name="assemblyType">Typ aus der Consumer Assembly, das die Konfiguration enthält.</param>
        /// <returns>Wert des Connection String.</returns>
        public static string GetConnectionStringFor(string name, Type assemblyType)
        {
            // A non-null TestConnectionString overrides every name and assembly. This includes an
            // empty string.
            if (TestConnectionString != null)
            {
                return TestConnectionString;
            }

            string result = string.Empty;

            // A null type falls back to the entry type. If that is also unset, the result is an
            // empty string.
            if (assemblyType == null)
            {
                if (ClientToolbox.AppEntryType != null)
                {
                    assemblyType = ClientToolbox.AppEntryType;
                }
                else
                {
                    return result;
                }
            }

            Configuration config = GetAssemblyConfig(assemblyType.Assembly);

            // An unknown connection-string name, or a configuration that could not be opened,
            // yields an empty string, not null.
            if ((config != null) && (config.ConnectionStrings != null) && (config.ConnectionStrings.ConnectionStrings[name] != null))
            {
                result = config.ConnectionStrings.ConnectionStrings[name].ConnectionString;
            }

            return result;

        }

        /// <summary>
        /// Versucht den ProviderName aus der Consumer Assembly heraus zu lesen.
        /// </summary>
        /// <param name="name">Provider-Name.</param>
        /// <param name="assemblyType">Typ aus der Consumer Assembly, das die Konfiguration enthält.</param>
        /// <returns>Provider-Name</returns>
        public static string GetProviderNameFor(string name, Type assemblyType)
        {
            string result = string.Empty;

            // This uses the same fallback as GetConnectionStringFor, but no test override applies
            // here.
            if (assemblyType == null)
            {
                if (ClientToolbox.AppEntryType != null)
                {
                    assemblyType = ClientToolbox.AppEntryType;
                }
                else
                {
                    return result;
                }
            }

            Configuration config = GetAssemblyConfig(assemblyType.Assembly);

            if ((config != null) && (config.ConnectionStrings != null) && (config.ConnectionStrings.ConnectionStrings[name] != null))
            {
                // An entry without a providerName attribute yields whatever
                // ConnectionStringSettings returns for it.
                result = config.ConnectionStrings.ConnectionStrings[name].ProviderName;
            }

            return result;
        }

        /// <summary>
        /// Set the value of culture enviroment to the parameter culture.
        /// Das Setzen der CurrentCulture wirkt nur für den Moment. Nach Programmende
        /// wird dann aber deswegen nicht die Currentlanguage zurück Gesetzt. Deshalb muss hier
        /// nochmals mit Reflection die Kultur für das Programm gesetzt werden.
        /// Wert für Culture setzen siehe : 1 - Allgemein.
        /// </summary>
        /// <param name="culture"> String containing the name of the culture.</param>
        public static void SetAppCultureInfo(System.Globalization.CultureInfo culture)
        {
            // Wurde Am Parameter keine Kultur angegeben?
            if (culture == null)
            {
                // A null argument falls back to the "culture" app setting, or "de-DE" when that
                // setting is absent.
                culture = GetAppCultureInfo();
            }

            Type cultureType = typeof(System.Globalization.CultureInfo);

            try
            {
                // These are private static fields of CultureInfo whose names differ between
                // runtime builds, so each pair is probed before it is written. If neither pair
                // exists, nothing is changed, but the log line below is still written.
                if ((cultureType.GetMember("s_userDefaultCulture", Reflection.MemberTypes.Field,
                        Reflection.BindingFlags.NonPublic | Reflection.BindingFlags.Static | Reflection.BindingFlags.SetField).Length > 0) &&
                    (cultureType.GetMember("s_userDefaultUICulture", Reflection.MemberTypes.Field,
                        Reflection.BindingFlags.NonPublic | Reflection.BindingFlags.Static | Reflection.BindingFlags.SetField).Length > 0))
                {
                    // NLS+ based cultures (Windows NT 4.0, Windows 2000)
                    cultureType.InvokeMember("s_userDefaultCulture",
                                             Reflection.BindingFlags.NonPublic | Reflection.BindingFlags.Static |
                                             Reflection.BindingFlags.SetField, null, culture, new object[] { culture });
                    // With BindingFlags.Static the target argument is ignored. Only the value in
                    // the argument array is stored.
                    cultureType.InvokeMember("s_userDefaultUICulture",
                                             Reflection.BindingFlags.NonPublic | Reflection.BindingFlags.Static |
                                             Reflection.BindingFlags.SetField, null, culture, new object[] { culture });
                }
                else if ((cultureType.GetMember("m_userDefaultCulture", Reflection.MemberTypes.Field,
                            Reflection.BindingFlags.NonPublic | Reflection.BindingFlags.Static | Reflection.BindingFlags.SetField).Length > 0) &&
                         (cultureType.GetMember("m_userDefaultUICulture", Reflection.MemberTypes.Field,
                            Reflection.BindingFlags.NonPublic | Reflection.BindingFlags.Static | Reflection.BindingFlags.SetField).Length > 0))
                {
                    // NLP based cultures (Windows 95/98, Windows ME)
                    cultureType.InvokeMember("m_userDefaultCulture",
                                             Reflection.BindingFlags.NonPublic | Reflection.BindingFlags.Static |
                                             Reflection.BindingFlags.SetField, null, culture, new object[] { culture });
                    cultureType.InvokeMember("m_userDefaultUICulture",
                                             Reflection.BindingFlags.NonPublic | Reflection.BindingFlags.Static |
                                             Reflection.BindingFlags.SetField, null, culture, new object[] { culture });
                }

                // Debug-Ausgabe
                ClientToolbox.Logger.Info($"Die CultureInfo des Programms wurde auf folgenden Wert gesetzt: {culture.Name}");
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.HandleException(ex, System.Reflection.MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// The config is read on every call. The cached CultureInfo is only reused while its Name
        /// still equals the setting, so editing the setting takes effect on the next call. An
        /// unknown culture name makes the CultureInfo constructor throw.
        /// </summary>
        public static System.Globalization.CultureInfo GetAppCultureInfo()
        {
            // Culture aus der Config holen
            string value = GetAppSettingFor("culture", "de-DE");

            //Wurde die die Kulturkonfiguration bereits geladen?
            if (cultureInfo != null)
            {
                // Merken des Names.
                string name = cultureInfo.Name;

                // Wurde die Konfiguration zwischenzeitlich geändert?
                if (name == value)
                {
                    // Nein, dann einfach die alte Konfiguration zurückliefern.
                    return cultureInfo;
                }

                //Ja, neue Kultur aus der Kultur-AppSetting holen.
                cultureInfo = new System.Globalization.CultureInfo(value);
            }
            else
            {
                // Nein, aus der Kultur-AppSetting holen.
                cultureInfo = new System.Globalization.CultureInfo(value);
            }

            // Many callers format numbers with this culture, such as the SID and key lengths in
            // InfoBoxContainer. Changing the setting changes how those fields are written and
            // parsed.
            return cultureInfo;
        }
        #endregion
    }

    /// <summary>
    /// This reads metadata of one assembly. Config, ConfigPath and BuildDate always use the entry
    /// assembly instead.
    /// </summary>
    public sealed class AssemblyInfo
	{
		#region Konstruktoren...

		/// <summary>
		/// Standardkonstruktor, welcher die Info-Daten der unter TordelorTools2
		/// laufende Anwendung liefert.
		/// </summary>
		public AssemblyInfo()
		{
            Assembly = ClientToolbox.AppEntryType.Assembly;
		}

		/// <summary>
		/// Konstruktor, welcher einfach das übergebene Assembly zum Auswerten
		/// hernimmt.
		/// </summary>
		/// <param name="assembly">
		/// Gibt Auskunft über die zugrundeliegende Version.
		/// </param>
		public AssemblyInfo(System.Reflection.Assembly assembly)
		{
			// A null assembly means the entry assembly, the same as the parameterless constructor.
			if (assembly==null)
			{
				Assembly = ClientToolbox.AppEntryType.Assembly;
			}
			else
			{
				Assembly = assembly;
			}
		}
		#endregion

		#region Eigenschaften...

		/// <summary>
		/// Referenz auf das Assembly Objekt.
		/// </summary>
		public System.Reflection.Assembly Assembly { get; }

		/// <summary>
		/// Name der Assembly.
		/// </summary>
		public string Title
		{
			get
			{
				object[] customAttributes=Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false);
				
				if (customAttributes.Length>0) 
				{
					System.Reflection.AssemblyTitleAttribute titleAttribute=(System.Reflection.AssemblyTitleAttribute)customAttributes[0];
					
					if (titleAttribute.Title!=null && titleAttribute.Title!="") 
					{
						return titleAttribute.Title;
					}
				}
				// If there is no non-empty title attribute, the file name of the CodeBase URI
				// without extension is used.
				return System.IO.Path.GetFileNameWithoutExtension(Assembly.CodeBase);
            }
		} 

		/// <summary>
		/// Version(1.0.00.00) der Assembly.
		/// </summary>
		public string Version
		{
			get
			{
				return Assembly.GetName().Version.ToString();
			}
		}

		/// <summary>
		/// Beschreibung der Assembly.
		/// </summary>
		public string Description
		{
			get 
			{
				object[] customAttributes=Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false);
				
				if (customAttributes.Length!=0) 
				{
					return ((System.Reflection.AssemblyDescriptionAttribute)customAttributes[0]).Description;
				}

				return "";
			}
		}

		/// <summary>
		/// Produktname der Assembly.
		/// </summary>
		public string Product
		{
			get 
			{
				object[] customAttributes=Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false);

				if (customAttributes.Length==0) 
				{
					return "";
				}
				
				return ((System.Reflection.AssemblyProductAttribute)customAttributes[0]).Product;
			}
		}
		
		/// <summary>
		/// Copyright-Anzeige der Assembly.
		/// </summary>
		public string Copyright
		{
			get
			{
				object[] customAttributes=Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false);
				
				if (customAttributes.Length==0) 
				{
					return "";
				}
				
				return ((System.Reflection.AssemblyCopyrightAttribute)customAttributes[0]).Copyright;
			}
		}

		/// <summary>
		/// Name der Firma, welche die Assembly herausgegeben hat.
		/// </summary>
		public string Company
		{
			get 
			{
				object[] customAttributes=Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false);
				
				if (customAttributes.Length==0) 
				{
					return "";
				}

				return ((System.Reflection.AssemblyCompanyAttribute)customAttributes[0]).Company;
			}
		}

		/// <summary>
		/// Pfad des Assembly Verzeichnisses
		/// </summary>
		public string Directory
		{
			get
			{
				return System.IO.Path.GetDirectoryName(Path);
			}
		}

		/// <summary>
		/// Pfad der Assembly Datei mit Name.
		/// </summary>
		public string Path
		{
			get
			{
				// Location is empty for assemblies loaded from bytes. Directory, Name and the
				// config lookup then get an empty path.
				return Assembly.Location;
			}
		}
		
		/// <summary>
		/// Name der Assembly Datei mit Endung.
		/// </summary>
		public string Name
		{
			get
			{
				return System.IO.Path.GetFileName(Path);
			}
		}

		/// <summary>
		/// Konfiguration der IBExpress.exe.
		/// </summary>
		public System.Configuration.Configuration Config
		{
            get
            {
                // This returns null when the config cannot be opened. ConfigPath then throws a
                // NullReferenceException.
                return AssemblyConfig.GetAssemblyConfig(ClientToolbox.AppEntryType.Assembly);
            }
		}

		/// <summary>
		/// Pfad der Konfigurationdatei.
		/// </summary>
		public string ConfigPath
        {
			get
			{
				return AssemblyConfig.GetAssemblyConfig(ClientToolbox.AppEntryType.Assembly).FilePath;
			}
		}

		/// <summary>
		/// Liefert das Builddatum zurück.
		/// </summary>
		public string BuildDate
		{
			get
			{
				const int peHeaderOffset = 60;
				const int linkerTimestampOffset = 8;

				// Only the first 2048 bytes are read, so the PE signature offset plus 12 must fall
				// inside this buffer or ToInt32 throws.
				byte[] b=new byte[2048];
				
				System.IO.Stream s = null;

				try
				{
					// This reads the entry assembly's file, not the Assembly property of this
					// instance.
					s = new System.IO.FileStream(ClientToolbox.AppEntryType.Assembly.Location, System.IO.FileMode.Open, System.IO.FileAccess.Read);
					s.Read(b, 0, 2048);
				}
				finally
				{
					if (s!=null)
					{
						s.Close();
					}
				}

				// The PE format stores, at offset 60 of the DOS header, the file offset of the
				// "PE\0\0" signature. The linker timestamp sits 8 bytes after it, past the 4-byte
				// signature and the 2-byte machine and section-count fields. If the signature is
				// at 128, the timestamp is read from 136.
				int index = BitConverter.ToInt32(b, peHeaderOffset);
				int secondsSince1970     = BitConverter.ToInt32(b, index + linkerTimestampOffset);
				DateTime result          = new System.DateTime(1970, 1, 1, 0, 0, 0);
				result = result.AddSeconds(secondsSince1970);
				// Only the whole-hour part of the local UTC offset is added. Half-hour zones lose
				// their minutes.
				result = result.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(result).Hours);

				// The result is "+build" followed by 14 digits (year, month, day, hour, minute,
				// second).
				return "+build" + result.ToString("yyyyMMddHHmmss");
			}
		}
		#endregion
	}

    /// <summary>
    /// This is the central error sink. Each overload ends in the five-parameter form, and the
    /// shorter forms show a message box by default.
    /// </summary>
    public static class ExceptionHandler
    {
        public static void HandleException(Exception exception)
        {
            HandleException(exception, null, true);
        }

        public static void HandleException(Exception exception, bool showMessageBox)
        {
            HandleException(exception, null, showMessageBox);
        }

        public static void HandleException(Exception exception, Reflection.MethodBase methodBase)
        {
            HandleException(exception, methodBase, true);
        }

        public static void HandleException(Exception exception, Reflection.MethodBase methodBase, bool showMessageBox)
        {
            HandleException(string.Empty, exception, methodBase, showMessageBox);
        }

        public static void HandleException(string msg, Exception exception, Reflection.MethodBase methodBase,
            bool showMessageBox)
        {
            // Logging der Exception
            if (msg != string.Empty)
            {
                ClientToolbox.Logger.Error(msg);
            }

            if (methodBase != null)
            {
                ClientToolbox.Logger.Error(@"Fehler in Methode " + methodBase.ReflectedType.FullName + "." +
                                        methodBase.Name);

                ClientToolbox.Logger.Error(@"Parameter: ");
                // Each ParameterInfo is logged with its type and name. Argument values are not
                // logged.
                foreach (System.Reflection.ParameterInfo pi in methodBase.GetParameters())
                {
                    ClientToolbox.Logger.Error(@"    " + pi);
                }
            }

            // Default Logger
            ClientToolbox.Logger.Error(exception.Message, exception);

            // Optionale MessageBox anzeigen
            if (showMessageBox)
            {
                // The message box is modal, so the caller waits until the user closes it.
                TordelorMessageBox.ShowError(exception.Message);
            }
        }

        /// <summary>
        /// This handles unhandled Windows Forms thread exceptions. It logs the error, shows it,
        /// writes a termination banner and ends the process.
        /// </summary>
        public static void HandleThreadExceptionEvent(object sender, Threading.ThreadExceptionEventArgs exceptionArgs)
        {
            // The app culture is read from the config here, so a broken config can throw inside
            // this handler.
            string msg = string.Format(AssemblyConfig.GetAppCultureInfo(),
                "Unbehandelte ThreadException vom Objekt {0} abgefangen.", sender.GetType());

            ClientToolbox.Logger.Error(msg, exceptionArgs.Exception);
            // The dialog blocks, so the process ends only after the user confirms it.
            TordelorMessageBox.ShowError(msg);
            var sb = new StringBuilder("\n");
            var terminationMsg = string.Empty;
            sb.AppendLine("Applikation mit Fehlern beendet...");
            sb.AppendLine("Version: " + new AssemblyInfo().Version);
            sb.AppendLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");

            terminationMsg = sb.ToString();

            ClientToolbox.Logger.Info(terminationMsg);

            // The banner is written only to loggers that are distinct instances. This avoids a
            // duplicate line when they share the main logger.
            if (!ClientToolbox.LoggerDataImport.Equals(ClientToolbox.Logger))
            {
                ClientToolbox.LoggerDataImport.Info(terminationMsg);
            }

            if (!ClientToolbox.LoggerService.Equals(ClientToolbox.Logger))
            {
                ClientToolbox.LoggerService.Info(terminationMsg);
            }

            if (!ClientToolbox.LoggerShipping.Equals(ClientToolbox.Logger))
            {
                ClientToolbox.LoggerShipping.Info(terminationMsg);
            }

            // Environment.Exit ends the process with this exit code, without running the normal
            // form shutdown.
            Environment.Exit(574);
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// This is the AppDomain-level handler, with the same log, show and exit sequence and a
        /// shorter banner on the main logger only.
        /// </summary>
        public static void HandleUnhandledExceptionEvent(object sender, UnhandledExceptionEventArgs exceptionArgs)
        {
            string msg = string.Format(AssemblyConfig.GetAppCultureInfo(),
                "Unbehandelte Exception vom Objekt {0} abgefangen.", sender.GetType());

            ClientToolbox.Logger.Error(msg, (Exception)exceptionArgs.ExceptionObject);
            TordelorMessageBox.ShowError(msg);
            ClientToolbox.Logger.Info("Applikation mit Fehlern beendet...");
            ClientToolbox.Logger.Info(
                "!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!\n");
            Environment.Exit(574);
            System.Windows.Forms.Application.Exit();
        }
    }

    /// <summary>
    /// This holds one request or response. A container type, named fields in a SortedList and an
    /// optional file list are serialized as compressed XML through TypeXmlString.
    /// </summary>
    public class InfoBoxContainer
    {
        #region Felder...
        private SortedList sortedList;
        private ArrayList arrayListFiles;
        private StructsEnumCodes.Container container = StructsEnumCodes.Container.NONE;
        #endregion
        #region Methoden...

        #region Konstruktoren...
        public InfoBoxContainer()
        {
        }

        #endregion

        /// <summary>
        /// Setting this maps an element name to the Container enum by exact, case-sensitive name.
        /// An unknown name yields NONE. Through the Container setter it also clears both lists.
        /// </summary>
        private string TypeString
        {
            set
            {
                this.Container = StructsEnumCodes.Container.NONE;
                foreach (StructsEnumCodes.Container c in Enum.GetValues(typeof(StructsEnumCodes.Container)))
                {
                    if (c.ToString() == value)
                    {
                        this.Container = c;
                        break;
                    }
                }
            }
            get
            {
                return this.Container.ToString();
            }
        }

        public string TypeXmlString
        {
            set
            {
                // An empty string changes nothing. A null value throws.
                if (value.Length > 0)
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    StructsEnumCodes.ListItem item;

                    string text = value;
                    // The text is turned into bytes, decompressed, and turned back into XML text.
                    // This is the reverse of the getter's last three steps.
                    byte[] bytes = TordelorZip.DecompressByteArray(TordelorConvert.TextString2ByteArray(ref text));

                    text = TordelorConvert.ByteArray2TextString(ref bytes);
                    doc.LoadXml(text);

                    foreach (System.Xml.XmlElement element in doc.ChildNodes)
                    {
                        // This must come before the lists are rebuilt, because setting the type
                        // resets both lists through InitFields.
                        this.TypeString = element.Name;
                        this.sortedList = new SortedList();
                        foreach (System.Xml.XmlElement xmlElement in element.ChildNodes)
                        {
                            if (xmlElement.Name != "DATEI_LISTE")
                            {
                                item = new StructsEnumCodes.ListItem();
                                item.Name = xmlElement.Name;
                                item.Value = xmlElement.InnerText;
                                // SortedList.Add throws on a duplicate element name, so a message
                                // with a repeated field fails to load.
                                this.sortedList.Add(item.Name, item);
                            }
                            else
                            {
                                // The file list is only recreated when a DATEI_LISTE element is
                                // present. Otherwise it keeps the state InitFields gave it for
                                // this type.
                                this.arrayListFiles = new ArrayList();
                                foreach (System.Xml.XmlElement childElement in xmlElement.ChildNodes)
                                {
                                    item = new StructsEnumCodes.ListItem();
                                    // Every DATEI element must carry a Name attribute, or this
                                    // dereferences null.
                                    item.Name = childElement.Attributes.GetNamedItem("Name").InnerText;
                                    // Text is optional. An empty Text attribute is treated like a
                                    // missing one and leaves Value unset.
                                    if (childElement.Attributes.GetNamedItem("Text") != null && childElement.Attributes.GetNamedItem("Text").InnerText.Length > 0)
                                    {
                                        item.Value = childElement.Attributes.GetNamedItem("Text").InnerText;
                                    }
                                    // Empty inner text leaves ValueBytes unset rather than setting
                                    // an empty array.
                                    if (childElement.InnerText.Length > 0)
                                    {
                                        text = childElement.InnerText;
                                        item.ValueBytes = TordelorConvert.TextString2ByteArray(ref text);
                                    }
                                    this.arrayListFiles.Add(item);
                                }
                            }
                        }
                    }
                }
            }
            get
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                string text=string.Empty;

                // Without a container type the result is an empty string, not an empty document.
                if (this.container != StructsEnumCodes.Container.NONE)
                {
                    System.Xml.XmlElement xe, typElement;
                    System.Xml.XmlAttribute xa;
                    StructsEnumCodes.ListItem item;
                    int count;
                    byte[] bytes;
                    
                    typElement = doc.CreateElement(this.TypeString);
                    doc.AppendChild(typElement);
                    if (this.sortedList != null)
                    {
                        count = this.sortedList.Count;
                        // Fields are written in the SortedList's key order, not in the order they
                        // were added.
                        for (int i = 0; i < count; i++)
                        {
                            item=(StructsEnumCodes.ListItem)this.sortedList.GetByIndex(i);
                            xe = doc.CreateElement(item.Name);
                            xe.InnerText = item.Value;
                            typElement.AppendChild(xe);
                        }
                    }

                    if (this.arrayListFiles != null)
                    {
                        count = this.arrayListFiles.Count;
                        // An empty file list writes no DATEI_LISTE element at all.
                        if (count > 0)
                        {
                            xe = doc.CreateElement("DATEI_LISTE");
                            typElement.AppendChild(xe);
                            // From here on, new DATEI elements are appended under DATEI_LISTE
                            // instead of the root.
                            typElement = xe;
                            for (int i = 0; i < count; i++)
                            {
                                item = (StructsEnumCodes.ListItem)arrayListFiles[i];
                                xe = doc.CreateElement("DATEI");
                                xa = doc.CreateAttribute("Name");
                                xa.Value = item.Name;
                                xe.Attributes.Append(xa);
                                // Text is only written when Value is non-null, so an unset Value
                                // and an empty one read back differently.
                                if (item.Value != null)
                                {
                                    xa = doc.CreateAttribute("Text");
                                    xa.Value = item.Value;
                                    xe.Attributes.Append(xa);
                                }
                                if (item.ValueBytes != null)
                                {
                                    bytes = item.ValueBytes;
                                    xe.InnerText = TordelorConvert.ByteArray2TextString(ref bytes);
                                }
                                typElement.AppendChild(xe);

                            }
                        }
                    }

                    text = doc.OuterXml;
                    // This is the reverse of the setter: XML text to bytes, compress, then bytes
                    // back to text for transport.
                    bytes = TordelorZip.CompressByteArray(TordelorConvert.TextString2ByteArray(ref text));
                    text=TordelorConvert.ByteArray2TextString(ref bytes);
                }
                return text;
            }
        }

        public int FileCount
        {
            get
            {
                if (arrayListFiles == null)
                {
                    return 0;
                }
                else
                {
                    return arrayListFiles.Count;
                }

            }
        }

        /// <summary>
        /// Type des Containers.
        /// </summary>
        public string ContainerType
        {
            get {return TypeString;}
        }

        /// <summary>
        /// Container für die Datenübergabe.
        /// </summary>
        public StructsEnumCodes.Container Container
        {
            get
            {
                return container;
            }
            // Assigning a type always drops all fields and files, so fields must be added after
            // the type is set.
            set
            {
                container = value;
                InitFields(value);
            }
        }

        private void SetValues(StructsEnumCodes.Container container)
        {
            InitFields(container);
        }

        /// <summary>
        /// Session requests carry USER, PSW and SID, with the SID formatted in the app culture.
        /// </summary>
        private void SetValues(StructsEnumCodes.Container container, string user, string password, long sessionId)
        {
            InitFields(container);
            FieldEditAdd("USER", user);
            FieldEditAdd("PSW", password);
            FieldEditAdd("SID", sessionId.ToString(AssemblyConfig.GetAppCultureInfo()));
        }


        /// <summary>
        /// Only the listed types get a preallocated collection. The capacities are size hints.
        /// Other types, for example GET_FILES_DAY, UPDATE_GET and LOGOUT, start with both
        /// collections null, and these are created lazily on first add.
        /// </summary>
        private void InitFields(StructsEnumCodes.Container container)
        {
            sortedList = null;
            arrayListFiles = null;

            this.container=container;
            switch (container)
            {
                case StructsEnumCodes.Container.FILE_LIST:
                    this.sortedList = new SortedList(3);
                    break;
                case StructsEnumCodes.Container.GET_FILES:
                    this.sortedList = new SortedList(3);
                    break;
                case StructsEnumCodes.Container.GET_LABOR_INFO:
                    this.sortedList = new SortedList(1);
                    break;
                case StructsEnumCodes.Container.KEY_GET:
                    this.sortedList = new SortedList(1);
                    break;
                case StructsEnumCodes.Container.VERSION:
                    this.sortedList = new SortedList(1);
                    break;
                case StructsEnumCodes.Container.SEND_FILES:
                    this.arrayListFiles = new ArrayList(1);
                    break;
                case StructsEnumCodes.Container.RECV_LOGS:
                    this.arrayListFiles = new ArrayList(1);
                    break;
                case StructsEnumCodes.Container.UPDATE_SEND:
                    this.arrayListFiles = new ArrayList(2);
                    break;
            }
        }

        /// <summary>
        /// Files are appended without a name check. Adding the same name twice keeps both entries,
        /// and FileGet by name returns the first.
        /// </summary>
        public void FileAdd(string fileName, string content)
        {
            if (arrayListFiles == null)
            {
                arrayListFiles = new ArrayList();
            }
            StructsEnumCodes.ListItem item = new StructsEnumCodes.ListItem(fileName, content);
            arrayListFiles.Add(item);
        }

        public StructsEnumCodes.ListItem FileGet(int index)
        {       
            // An index past the end yields an empty ListItem instead of throwing. A negative index
            // still throws from ArrayList.
            if (arrayListFiles == null ||  arrayListFiles.Count <= index )
            {
                return new StructsEnumCodes.ListItem();
            }
            return (StructsEnumCodes.ListItem) arrayListFiles[index];
        }
        
        public StructsEnumCodes.ListItem FileGet(string fileName) 
        {
            if (arrayListFiles == null)
            {
                return new StructsEnumCodes.ListItem();
            }
            int count = arrayListFiles.Count;
            StructsEnumCodes.ListItem item;
            for(int i=0;i<count;i++)
            {
                item = (StructsEnumCodes.ListItem)arrayListFiles[i];    
                if(item.Name==fileName)
                {
                    return item;
                }
            }
            // An unknown name yields an empty ListItem, so callers cannot tell "not found" apart
            // from an empty entry.
            return new StructsEnumCodes.ListItem();
        }       
        
        

        public void FileAdd(string fileName, byte[] content)
        {
            if (arrayListFiles == null)
            {
                arrayListFiles = new ArrayList();
            }
            StructsEnumCodes.ListItem item = new StructsEnumCodes.ListItem(fileName, content);
            arrayListFiles.Add(item);
        }

        public void FieldEditAdd(string fieldName, long content)
        {
            FieldEditAdd(fieldName, content.ToString(AssemblyConfig.GetAppCultureInfo()));
        }

        public void FieldEditAdd(string fieldName, string content)
        {
            if (sortedList == null)
            {
                sortedList = new SortedList();
            }

            StructsEnumCodes.ListItem item;
            // An existing entry keeps its key and gets the new value. It is written back so the
            // stored entry holds the change even if ListItem is a value type.
            if (sortedList.ContainsKey(fieldName))
            {
                item = (StructsEnumCodes.ListItem)sortedList[fieldName];
                item.Value = content;
                sortedList.Remove(fieldName);
                sortedList.Add(fieldName, item);
            }
            else
            {
                item = new StructsEnumCodes.ListItem(fieldName, content);
                sortedList.Add(fieldName, item);
            }
        }

        /// <summary>
        /// This registers a field without a value. An existing field keeps its current value, and a
        /// new one gets an empty string.
        /// </summary>
        public void FieldEditAdd(string fieldName)
        {
            if (sortedList == null)
            {
                sortedList = new SortedList();
            }

            StructsEnumCodes.ListItem item;
            if (sortedList.ContainsKey(fieldName))
            {
                item = (StructsEnumCodes.ListItem)sortedList[fieldName];
                sortedList.Remove(fieldName);
                sortedList.Add(fieldName, item);
            }
            else
            {
                item = new StructsEnumCodes.ListItem(fieldName, string.Empty);
                sortedList.Add(fieldName, item);
            }
        }

        /// <summary>
        /// A missing field and a field with an empty value both return an empty string.
        /// </summary>
        public string GetValue(string field)
        {
            if (sortedList == null)
            {
                sortedList = new SortedList();
            }

            if (sortedList.ContainsKey(field))
            {
                return ((StructsEnumCodes.ListItem)sortedList[field]).Value;
            }
            else
            {
                return string.Empty;
            }
        }

        public long GetValueNum(string field)
        {
            string val = GetValue(field);

            // A missing or empty field counts as 0. Non-numeric text throws a FormatException from
            // Convert.ToInt64.
            if (val.Length == 0)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt64(val, AssemblyConfig.GetAppCultureInfo());
            }
        }

        public void Set2KeyGet(string rsaPublicKey, int rsaKeyLength, int aesKeyLengt, int shaKeyLengt, string senderData, string dateTimeTicks, string signHash
            , string sysInfo)
        {
            // Setting the type first clears any earlier fields. The key lengths are then written
            // as integers in the app culture.
            Container = StructsEnumCodes.Container.KEY_GET;
            FieldEditAdd("P_KEY", rsaPublicKey);
            FieldEditAdd("K_BITS_RSA", rsaKeyLength.ToString(AssemblyConfig.GetAppCultureInfo()));
            FieldEditAdd("K_BITS_AES", aesKeyLengt.ToString(AssemblyConfig.GetAppCultureInfo()));
            FieldEditAdd("K_BITS_SHA", shaKeyLengt.ToString(AssemblyConfig.GetAppCultureInfo()));
            FieldEditAdd("USER", senderData);				// SenderInfo
            FieldEditAdd("PSW", dateTimeTicks);				// DateTimeTick 
            FieldEditAdd("SIGN", signHash);					// Signatur
            FieldEditAdd("SYSINFO", sysInfo);
        }

        public void Set2Version(Dictionary<string, string> fileVersions)
        {
            Container = StructsEnumCodes.Container.VERSION;
            // Three keys map to their own fields. Every other file with a non-empty version is
            // appended to FILE, in dictionary order. For example, a.dll at 1.0 and b.dll at 2.1
            // give "a.dll=1.0|b.dll=2.1".
            foreach (string fileName in fileVersions.Keys)
            {
                if (fileName == ClientToolbox.InfoWebClientExe)
                {
                    FieldEditAdd("VERS", fileVersions[ClientToolbox.InfoWebClientExe]);
                }
                else if (fileName == "ConfigVersion")
                {
                    FieldEditAdd("VERSCONF", fileVersions["ConfigVersion"]);
                }
                else if (fileName == "Signature")
                {
                    FieldEditAdd("SIGN", fileVersions["Signature"]);
                }
                else if (! string.IsNullOrEmpty(fileVersions[fileName]))
                {
                    string files = GetValue("FILE");
                    if (string.IsNullOrEmpty(files))
                    {
                        files = fileName + "=" + fileVersions[fileName];
                    }
                    else
                    {
                        files += "|" + fileName + "=" + fileVersions[fileName];
                    }
                    FieldEditAdd("FILE", files);
                }
            }
        }

        /// <summary>
        /// Baut Container nach Vorlage auf. Daten aus den Parametern werden eingesetzt.
        /// Container wird auch in der Property TypeXmlString in XMl Datei umgewandelt
        /// </summary>
        /// <param name="senderName"> Benutzerinfo für den Absender. 
        /// (Für Abfrage der Onlinestatus imm WebServer.)
        /// (Kann beliebige Informtationen enthalten die im Optimalfall
        /// bestimmten Rückschluss auf den Absender erlauben sollten.)</param>
        /// <param name="password"> Benutzerpassword für den Absender (Für Abfrage im
        /// Informationsspeicher).</param>
        /// <param name="dayRequest"></param>
        public void Set2GetFiles(string senderName, string password, long sessionId, bool dayRequest)
        {
            // A day request uses its own container type, GET_FILES_DAY, which InitFields does not
            // preallocate. It still carries the same USER, PSW and SID fields.
            if (dayRequest == true)
            {
                SetValues(StructsEnumCodes.Container.GET_FILES_DAY, senderName, password, sessionId);
            }
            else
            {
                SetValues(StructsEnumCodes.Container.GET_FILES, senderName, password, sessionId);
            }
        }

        public void Set2SendFiles()
        {
            SetValues(StructsEnumCodes.Container.SEND_FILES);
        }

        public void Set2UpdateSend()
        {
            SetValues(StructsEnumCodes.Container.UPDATE_SEND);
        }

        public void Set2UpdateGet(string key, string version, string signatur, int exeLen)
        {
            // UPDATE_GET starts with no preallocated list. The three fields are created on the
            // first add. The key parameter is not written.
            SetValues(StructsEnumCodes.Container.UPDATE_GET);
            FieldEditAdd("SIGN", signatur);
            FieldEditAdd("VERS", version);
            FieldEditAdd("EXE_LEN", exeLen.ToString(AssemblyConfig.GetAppCultureInfo()));
        }

        public void Set2GetLabInfo()
        {
            SetValues(StructsEnumCodes.Container.GET_LABOR_INFO);
        }

        public void Set2SendLogs(string logPath)
        {
            SetValues(StructsEnumCodes.Container.RECV_LOGS);
            // If the directory does not exist, the container stays an empty RECV_LOGS request.
            if(ClientToolbox.CheckPathExist(logPath))
            {
                // Only *.log files directly in the folder are taken, and each is read fully into
                // memory.
                string[] logFiles = System.IO.Directory.GetFiles(logPath, "*.log", System.IO.SearchOption.TopDirectoryOnly);
                foreach (var logFile in logFiles)
                {
                    System.IO.FileInfo file = new System.IO.FileInfo(logFile);
                    // This covers a file that disappears between listing and reading. Such a file
                    // is only logged as a warning.
                    if (file.Exists)
                    {
                        var logBytes = System.IO.File.ReadAllBytes(file.FullName);

                        ClientToolbox.Logger.Info($"Log-Datei {file.FullName} mit der Größe {logBytes.Length} hinzugefügt...");

                        FileAdd(file.Name, logBytes);
                    }
                    else
                    {
                        ClientToolbox.Logger.Warn($"Log-Datei {file} nicht vorhanden");
                    }
                }
            }
        }

        public void Set2SendUpdates()
        {
            SetValues(StructsEnumCodes.Container.UPDATE_SEND);
        }

        public void Set2Logout(long sessionId)
        {
            // The type is set first because the Container setter clears all fields. The SID is
            // added afterwards.
            Container = StructsEnumCodes.Container.LOGOUT;
            FieldEditAdd("SID", sessionId.ToString(AssemblyConfig.GetAppCultureInfo()));
        }
        #endregion

    }
}
