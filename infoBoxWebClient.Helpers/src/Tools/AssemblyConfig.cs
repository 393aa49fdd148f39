namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
    using System;
    using System.Configuration;
    using Reflection = System.Reflection;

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
}
