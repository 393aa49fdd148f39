namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
    using log4net;
    using log4net.Config;
    using log4net.Layout;
    using log4net.Repository.Hierarchy;
    using Tordelor.InfoBoxWebClient.Helpers.Properties;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Web;
    using System.Windows.Forms;

    /// <summary>
    /// A true useful static <see cref="ClientToolbox"/>.
    /// </summary>
    public static class ClientToolbox
    {
        #region Exception-Handling

        /// <summary>
        /// The <see cref="System.Globalization.CultureInfo"/> object of the application.
        /// </summary>
        private static readonly System.Globalization.CultureInfo cultureInfo = AssemblyConfig.GetAppCultureInfo();

        #endregion Exception-Handling

        #region InfoBox WebClient Properties

        /// <summary>
        /// Returns the InfoBox WebClient client name.
        /// </summary>
        public static string InfoWebClientExe => @"InfoBoxWebClient.exe";

        /// <summary>
        /// Returns the InfoBox WebClient client configuration file name.
        /// </summary>
        public static string InfoWebClientConfig => @"InfoBoxWebClient.exe.config";

        /// <summary>
        /// Returns the InfoBox WebClient client helper lib file name.
        /// </summary>
        public static string InfoWebClientHelperDll => @"infoBoxWebClient.Helpers.dll";

        /// <summary>
        /// Returns the InfoBox WebClient client lib file name.
        /// </summary>
        public static string InfoWebClientLibDll => @"InfoBoxLib.dll";

        /// <summary>
        /// Returns the InfoBox WebClient client logger lib file name.
        /// </summary>
        public static string InfoWebClientLog4NetDll => @"log4net.dll";

        /// <summary>
        /// Returns the InfoBox WebClient client update root directory name
        /// </summary>
        public static string InfoWebClientUpdaterRootName => @"updates";

        /// <summary>
        /// Returns the InfoBox WebClient updater client name
        /// </summary>
        public static string InfoWebClientUpdaterExe => @"InfoBoxWebClientUpdater.exe";

        /// <summary>
        /// Returns the InfoBox WebClient updater client configuration file name.
        /// </summary>
        public static string InfoWebClientUpdaterConfig => @"InfoBoxWebClientUpdater.exe.config";

        /// <summary>
        /// Returns the InfoBox WebClient updater client lock file name.
        /// </summary>
        public static string InfoWebClientUpdaterLock => @"do.update";

        #endregion InfoBox WebClient Properties

        #region Property DefaultConfig

        /// <summary>
        /// Returns the default InfoBox archive timestamp format.
        /// </summary>
        /// <returns></returns>
        public static string InfoBoxArchiveFileTimestampFormat => @"yyyy-MM-dd_HHmmss_ff";

        /// <summary>
        /// Returns the default InfoBox WebClient archive timestamp format.
        /// </summary>
        /// <returns></returns>
        public static string InfoWebClientArchiveFileTimestampFormat => @"yyyyMMddHHmmss_ff";

        /// <summary>
        /// Returns the default sans serif font <see cref="Font"/>.
        /// </summary>
        public static Font DefaultFontSansSerif => new Font(FontFamily.GenericSansSerif, 10.0f, FontStyle.Regular, GraphicsUnit.Point);

        /// <summary>
        /// Returns the default monospace font <see cref="Font"/>.
        /// </summary>
        public static Font DefaultFontMonospace => new Font(FontFamily.GenericMonospace, 10.0f, FontStyle.Regular, GraphicsUnit.Point);

        #endregion Property DefaultConfig

        #region Logcontrol

        private static ILog log = null;
        private static ILog logDataImport = null;
        private static ILog logShipping = null;
        private static ILog logService = null;
        private static ILog logControl = null;
        private static ILog logSenderControl = null;

        /// <summary>
        /// Returns the current internal <see cref="ILog"/>. (ensures singleton)
        /// </summary>
        /// <returns>The built in <see cref="ILog"/>.</returns>
        public static ILog Logger
        {
            get
            {
                // This lazy check is not guarded against threads, so two first callers may both
                // run the configuration.
                if (log == null)
                {
                    // The name comes from the log4net global property "LoggerName". It must be set
                    // before the first call, because the result is cached and later changes have
                    // no effect.
                    string logName = string.Empty;
                    if (log4net.GlobalContext.Properties["LoggerName"] != null)
                        logName = log4net.GlobalContext.Properties["LoggerName"].ToString();
                    if (string.IsNullOrEmpty(logName))
                        logName = "RootLogger";
                    log = log4net.LogManager.GetLogger(logName);
                    // Configure reads the log4net section of the application config file. It runs
                    // after GetLogger, but the returned ILog still picks up the configuration,
                    // because log4net loggers resolve their levels and appenders when logging.
                    log4net.Config.XmlConfigurator.Configure();
                }
                return log;
            }
        }

        /// <summary>
        /// Returns the path of the current appender log file of the intern <see cref="ILog"/>.
        /// </summary>
        /// <returns>The path of the appender file of the <see cref="ILog"/>.</returns>
        public static string LoggerPath
        {
            get
            {
                string fullPath = string.Empty;

                string logName = string.Empty;
                if (log4net.GlobalContext.Properties["LoggerName"] != null)
                    logName = log4net.GlobalContext.Properties["LoggerName"].ToString();
                if (string.IsNullOrEmpty(logName))
                    logName = "RootLogger";

                // The logger name is resolved the same way as in Logger, with the same RootLogger
                // fallback, so both refer to the same repository.
                ILog logger = log4net.LogManager.GetLogger(logName);
                log4net.Appender.IAppender[] appenders = logger.Logger.Repository.GetAppenders();
                foreach (log4net.Appender.IAppender app in appenders)
                {
                    System.Type appType = app.GetType();
                    if (appType == typeof(log4net.Appender.FileAppender) || appType == typeof(log4net.Appender.RollingFileAppender))
                    {
                        // The result is the folder of the first file appender found, not the file
                        // path itself. The exact type comparison skips subclasses of FileAppender
                        // other than RollingFileAppender.
                        fullPath = new FileInfo(((log4net.Appender.FileAppender)app).File).Directory.FullName;
                        break;
                    }
                }

                // Stays empty when the repository has no file appender.
                return fullPath;
            }
        }

        /// <summary>
        /// Return <see cref="Color"/> from log entry string.
        /// </summary>
        /// <param name="logLevel">string.</param>
        /// <returns><see cref="Color"/>.</returns>
        public static Color GetLoggerDisplayColor(string logLevel)
        {
            // Case is ignored by upper-casing with the application culture. A null level throws
            // NullReferenceException.
            switch (logLevel.ToUpper(AssemblyConfig.GetAppCultureInfo()))
            {
                case "FATAL":
                    return Color.DarkRed;
                case "ERROR":
                    return Color.Red;
                case "WARN":
                    return Color.DarkOrange;
                case "INFO":
                    return Color.Teal;
                case "DEBUG":
                    return Color.Green;
            }

            // Any other level name is shown in black.
            return Color.Black;
        }

        /// <summary>
        /// Return <see cref="Color"/> from log entry string.
        /// </summary>
        /// <param name="line">string.</param>
        /// <returns><see cref="Color"/>.</returns>
        public static Color GetLoggerDisplayColorOfLine(string line)
        {
            // The level words are matched with their surrounding spaces, so the log layout must
            // pad levels this way. WARN is expected with two trailing spaces. Checks run from most
            // severe down, so a line containing several level words gets the colour of the most
            // severe one.
            if (line.Contains($" FATAL "))
                return GetLoggerDisplayColor("FATAL");
            else if (line.Contains($" ERROR "))
                return GetLoggerDisplayColor("ERROR");
            else if (line.Contains($" WARN  "))
                return GetLoggerDisplayColor("WARN");
            else if (line.Contains($" INFO  "))
                return GetLoggerDisplayColor("INFO");
            else if (line.Contains($" DEBUG "))
                return GetLoggerDisplayColor("DEBUG");

            return GetLoggerDisplayColor("DEFAULT");
        }

        /// <summary>
        /// Returns the current data import logger <see cref="ILog"/>. (ensures singleton)
        /// </summary>
        /// <returns>The built in <see cref="ILog"/>.</returns>
        public static ILog LoggerDataImport
        {
            get
            {
                // The named logger is used only if it already exists in the current repository,
                // which is normally true once Logger has configured log4net. Otherwise the main
                // Logger is cached instead, and the named logger is never picked up later, even if
                // it appears afterwards.
                if (logDataImport == null)
                {
                    string logger = "DataImportLogger";
                    ILog[] loggers = log4net.LogManager.GetCurrentLoggers();
                    foreach (ILog l in loggers)
                    {
                        if (l.Logger.Name == logger)
                        {
                            logDataImport = log4net.LogManager.GetLogger(logger);
                            log4net.Config.XmlConfigurator.Configure();
                            break;
                        }
                    }
                    // The fallback to Logger also makes sure the main logger has been configured.
                    if (logDataImport == null)
                        logDataImport = Logger;
                }
                return logDataImport;
            }
        }

        /// <summary>
        /// Returns the current shipping logger <see cref="ILog"/>. (ensures singleton)
        /// </summary>
        /// <returns>The built in <see cref="ILog"/>.</returns>
        public static ILog LoggerShipping
        {
            get
            {
                // The same pattern as LoggerDataImport, for "ShippingLogger".
                if (logShipping == null)
                {
                    string logger = "ShippingLogger";
                    ILog[] loggers = log4net.LogManager.GetCurrentLoggers();
                    foreach (ILog l in loggers)
                    {
                        if (l.Logger.Name == logger)
                        {
                            logShipping = log4net.LogManager.GetLogger(logger);
                            log4net.Config.XmlConfigurator.Configure();
                            break;
                        }
                    }

                    if (logShipping == null)
                        logShipping = Logger;
                }
                return logShipping;
            }
        }

        /// <summary>
        /// Returns the current service logger <see cref="ILog"/>. (ensures singleton)
        /// </summary>
        /// <returns>The built in <see cref="ILog"/>.</returns>
        public static ILog LoggerService
        {
            get
            {
                // The same pattern as LoggerDataImport, for "ServiceLogger".
                // CleanupFilesAndDirectories logs through this logger.
                if (logService == null)
                {
                    string logger = "ServiceLogger";
                    ILog[] loggers = log4net.LogManager.GetCurrentLoggers();
                    foreach (ILog l in loggers)
                    {
                        if (l.Logger.Name == logger)
                        {
                            logService = log4net.LogManager.GetLogger(logger);
                            log4net.Config.XmlConfigurator.Configure();
                            break;
                        }
                    }

                    if (logService == null)
                        logService = Logger;
                }
                return logService;
            }
        }

        /// <summary>
        /// Returns the current ui logger <see cref="ILog"/>. (ensures singleton)
        /// </summary>
        /// <returns>The built in <see cref="ILog"/>.</returns>
        public static ILog LoggerControl
        {
            get
            {
                // The same pattern as LoggerDataImport, for "ControlLogger".
                if (logControl == null)
                {
                    string logger = "ControlLogger";
                    ILog[] loggers = log4net.LogManager.GetCurrentLoggers();
                    foreach (ILog l in loggers)
                    {
                        if (l.Logger.Name == logger)
                        {
                            logControl = log4net.LogManager.GetLogger(logger);
                            log4net.Config.XmlConfigurator.Configure();
                            break;
                        }
                    }

                    if (logControl == null)
                        logControl = Logger;
                }
                return logControl;
            }
        }

        /// <summary>
        /// Returns the current ui logger <see cref="ILog"/>. (ensures singleton)
        /// </summary>
        /// <returns>The built in <see cref="ILog"/>.</returns>
        public static ILog LoggerSenderControl
        {
            get
            {
                // The same pattern as LoggerDataImport, for "SenderControlLogger".
                if (logSenderControl == null)
                {
                    string logger = "SenderControlLogger";
                    ILog[] loggers = log4net.LogManager.GetCurrentLoggers();
                    foreach (ILog l in loggers)
                    {
                        if (l.Logger.Name == logger)
                        {
                            logSenderControl = log4net.LogManager.GetLogger(logger);
                            log4net.Config.XmlConfigurator.Configure();
                            break;
                        }
                    }

                    if (logSenderControl == null)
                        logSenderControl = Logger;
                }
                return logSenderControl;
            }
        }

        #endregion Logcontrol

        #region Settings

        private static Type appEntryType = typeof(ClientToolbox);
        public static Type AppEntryType
        {
            get
            {
                // The static initializer of cultureInfo reads this before appEntryType is set.
                return appEntryType ?? typeof(ClientToolbox);
            }
            set
            {
                // Null is ignored, so AppEntryType is never null and defaults to ClientToolbox.
                if (value != null)
                    appEntryType = value;
            }
        }

        /// <summary>
        /// Returns a configuration file name and xml path from a section entry.
        /// </summary>
        public static string XmlConfigPath => @"configuration/TORDELORConfiguration/TORDELORParameterList/add";

        public static string XmlConfigAppSetingsPath => @"configuration/appSettings/add";

        public static string XmlConfigLog4NetAppenderPath => @"configuration/log4net/appender";

        public static string XmlConfigVersionPath => @"configuration/configSections/section";

        public static string XmlConfigProxyPath => @"configuration/system.net/defaultProxy";

        public static string XmlConfigHttpsPath => @"configuration/system.serviceModel/bindings/wsHttpBinding/binding";

        public static string XmlConfigIpAddressPath => @"configuration/system.serviceModel/client/endpoint";

        /// <summary>
        /// Return the default RSA key length
        /// </summary>
        public static int DefaultRsaKeySize => 2048;

        /// <summary>
        /// Returns the default AES key length.
        /// </summary>
        public static int DefaultAesKeySize => 256;

        /// <summary>
        /// Returns the default SHA key length.
        /// </summary>
        public static int DefaultShaKeySize => 256;

        /// <summary>
        /// Returns the legacy RSA key 512 bit.
        /// </summary>
        public static string RsaKey512
        {
            get
            {
                return @"RSA_KEY_512_PLACEHOLDER";
            }
        }

        /// <summary>
        /// Returns the legacy RSA key 1024 bit.
        /// </summary>
        public static string RsaKey1024
        {
            get
            {
                return @"RSA_KEY_1024_PLACEHOLDER";
            }
        }

        /// <summary>
        /// Returns the legacy RSA key 2048 bit.
        /// </summary>
        public static string RsaKey2048
        {
            get
            {
                return @"<RSAKeyValue><Modulus>mQmAKA5ewYLJkNoXwF/VpGPFYN+64gVxHxH2V8WmrzIKq9QBWM4/lOd/OXB+4Av7rdHMMqrdZqZImCc2NmNsxfIGS7rj+TQVk7U1f5rzjcoA7nmDEv2qDAPFstf+tfpsx+Sv9FZRcht/LxCy3gPpQtzCXvW/t3sbqxnIiWSDWb7dQ1ed6qcB363RCjNr11UUzRc+Ju79ug/Wcfl2qRXNBiKqsjvgk0Nrusj7VmuQ9XwUWCHqqXUSFQ7FrnXM9UCTRUu5BD08sQs553piD+xVeEDoSDcIrETB/TwipB3486esEOgbZKD46l6Yeod/uc6K6qPfDvBSn4RpJxwTCpnh9w==</Modulus><Exponent>AQAB</Exponent><P>tD4ebteGRlCHGF3BBXDzDQT9eHEGRv50cnvaDIAsP+gSlx9heJ4+ld+PqSTwW1ioolbcDIwBQ1B9kwNaS0rCPwvcWt7bCdsAZCpchwEd2PrOqFrc8YyW0vc69xCt2cxSVlPcpZzGKRd8zHVj2k3fV0/thm7Tmih3mDmO0xOOrqk=</P><Q>2VwZncrJp19Jt3gbkT64lovFnFc0VNvwDQm1myduBU6X2tM+e/Vb5hEZcBuf9Jz2+VdMsTU5+/db1FzkippZPORjrJTurqoVklJqBXWz/qYVp/KJ5yPUJbBQ3eEbNQowiWSQLF1+nVUkCUoNeOLwKlag43woXQsKyIcbxY/zj58=</Q><DP>frnGL+x8zedEdM9GLQsy+A5wIERnQ3cYbH3D21Iqymvi1joMEABCxKFAoo4EKFV3i1xCrteo86keAUU0MQfI9wbh0Uoq+wztg399OraAQ9RjhF8ORQ6x5HZLEPa7JQzRPz0LP62wbafD6QUIRa7Gvt7Fg+VcBWE6ZN7jGmj/wrE=</DP><DQ>ZEztvTSwrT15ZOJVxkZtI3tIKwbKrUX4leufFAOz71r/FAla0hS83YOSe3sj6trr1M+GIlfvc+gHRg2/oH3tI/44SJFJOuxdm/HP3skb0CyP3bo8DJ8p7GJaTqjrxyP2ldAD/5T9Mljxkh/L67a9IKxs/cxzS8wmo7ZFCHuO5v0=</DQ><InverseQ>cgX+4qeZy+R4jxYNNi/Ca9M+uZ8B5XZCD+eII6pm71edjODNRVz88il5EXVU04oFUBhidXnLcFnanj5vTOBRQZL6BWvLt5T5M/O5GzfBjlTITfvgaPT04bzzkw4zrl0XS622Zwk1qThHJbVTV2DPJ4MOdNXSkq+lsykOXac7nZc=</InverseQ><D>NDOkboVwVwvY27s5DNrj0j5iLohChCSdEJ8c65W1JN+p+jDIANXhpFZO9HXmIWCVChadU88q1H/2FUiS2nyRtve2pBBtAS1+CrNuO0fMulnkdXQnfMvgPFbxEe9RqBtzDcB5MJxdDdJJUPGeQdMNt0v8VU34horMxlF2MT+C+pJz4NmuwgFKFoWJiqPv86Z9xLlknzRiilw0u1HgVb4gdmmo2dtC5iNnIAg+I3x1sJEw67HeWpyWxn7k20MuhWhRjCX//Kkata/kvjn3q1D5CgRAp0Jqi7sfTUZlSmZisWxC9A+h3FD0vCWFjjGjIVv1ei7jlU8d/Dq5SNB+kzniEQ==</D></RSAKeyValue>";
            }
        }

        /// <summary>
        /// Returns the legacy RSA key 4096 bit.
        /// </summary>
        public static string RsaKey4096
        {
            get
            {
                return @"RSA_KEY_4096_PLACEHOLDER";
            }
        }

        /// <summary>
        /// Returns the internal supported RSA key string.
        /// </summary>
        public static string RsaDefaultKey
        {
            get
            {
                string key = RsaKey2048;

                // Since DefaultRsaKeySize is a constant, this switch always picks the same key.
                // The initial value covers sizes without a case.
                switch (DefaultRsaKeySize)
                {
                    case 512: //(512 Bit, 64 byte)
                        key = RsaKey512;
                        break;

                    case 1024: //(1024 Bit, 128 byte)
                        key = RsaKey1024;
                        break;

                    case 2048:
                        key = RsaKey2048;
                        break;

                    case 4096: //(4096 Bit, 512 byte)
                        key = RsaKey4096;
                        break;
                }
                return key;
            }
        }

        /// <summary>
        /// Returns the internal AES key 128 bit.
        /// </summary>
        public static string[] AesKey128
        {
            get
            {
                // Index 0 holds the key and index 1 the IV. A new array is returned on each call,
                // so callers may modify it.
                string[] result = new string[] { "AES_KEY_128_PLACEHOLDER", "AES_IV_128_PLACEHOLDER" };
                return result;
            }
        }

        /// <summary>
        /// Returns the internal AES key 256 bit.
        /// </summary>
        public static string[] AesKey256
        {
            get
            {
                string[] result = new string[] { "bu9Zj5KeE0NRTjH4liFpwiHnmvonZwBBCMrGLP/yLTY=", "QGieru5qSJn5SR9QgC9CnA==" };
                return result;
            }
        }

        /// <summary>
        /// Returns the internal AES key string.
        /// </summary>
        public static string[] AesDefaultKey
        {
            get
            {
                // The 256-bit pair is the fallback for any size without a case.
                string[] key = AesKey256;

                switch (DefaultAesKeySize)
                {
                    case 128: //(128 Bit, 16 byte)
                        key = AesKey128;
                        break;

                    case 256: //(256 Bit, 32 byte)
                        key = AesKey256;
                        break;
                }
                return key;
            }
        }

        /// <summary>
        /// Returns the internal SHA512 key 256 Byte.
        /// </summary>
        public static string ShaKey256
        {
            get
            {
                string sha = @"SHA_KEY_256_PLACEHOLDER";
                return sha;
            }
        }

        /// <summary>
        /// Returns the internal SHA512 key 384 Byte
        /// </summary>
        public static string ShaKey384
        {
            get
            {
                string sha = @"SHA_KEY_384_PLACEHOLDER";
                return sha;
            }
        }

        /// <summary>
        /// Returns the internal SHA512 key 512 Byte
        /// </summary>
        public static string ShaKey512
        {
            get
            {
                string sha = "SHA_KEY_512_PLACEHOLDER";
                return sha;
            }
        }

        /// <summary>
        /// Returns the internal supported SHA key string.
        /// </summary>
        public static string ShaDefaultKey
        {
            get
            {
                // The 256 key is the fallback for any size without a case.
                string key = ShaKey256;

                switch (DefaultShaKeySize)
                {
                    case 256:
                        key = ShaKey256;
                        break;

                    case 384:
                        key = ShaKey384;
                        break;

                    case 512:
                        key = ShaKey512;
                        break;
                }
                return key;
            }
        }

        /// <summary>
        /// Returns the internal supported AES key pair for the specified length.
        /// </summary>
        public static string[] GetInternalAesKeyOfLength(int length)
        {
            switch (length)
            {
                case 128:
                    return AesKey128;

                case 256:
                    return AesKey256;
            }

            // Lengths other than 128 and 256 fall back to the default size instead of failing.
            return AesDefaultKey;
        }

        #endregion Settings

        #region UI functions

        /// <summary>
        /// Checks path text box if the supposed a valid path and set the box color.
        /// </summary>
        /// <param name="box">TextBox</param>
        /// <returns>bool</returns>
        public static bool CheckTextBoxPathExist(TextBox box)
        {
            return CheckTextBoxPathExist(box, false);
        }

        /// <summary>
        /// Checks path text box if the supposed a valid path and/or resets the box color.
        /// </summary>
        /// <param name="box">TextBox</param>
        /// <param name="reset">bool</param>
        /// <returns>bool</returns>
        public static bool CheckTextBoxPathExist(TextBox box, bool reset)
        {
            try
            {
                // With reset, the colour is cleared and true is returned without checking the
                // path.
                if (reset)
                {
                    box.BackColor = SystemColors.Window;
                    return true;
                }

                // An empty box counts as invalid and is tinted pink. An invalid path string throws
                // and is tinted the same way in the catch.
                if (string.IsNullOrEmpty(box.Text) || !new DirectoryInfo(box.Text).Exists)
                {
                    box.BackColor = Color.LightPink;
                    return false;
                }

                box.BackColor = SystemColors.Window;
                return true;
            }
            catch (Exception ex)
            {
                box.BackColor = Color.LightPink;
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
                return false;
            }
        }

        /// <summary>
        /// Checks path if the supposed a valid path.
        /// </summary>
        /// <param name="path">string</param>
        /// <returns>bool</returns>
        public static bool CheckPathExist(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !new DirectoryInfo(path).Exists)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
                return false;
            }
        }

        /// <summary>
        /// Checks path if the supposed a valid path, if not tries to create it.
        /// </summary>
        /// <param name="path">string</param>
        /// <returns>bool</returns>
        public static bool CheckPathExistAndCreate(string path)
        {
            try
            {
                // CheckPathExist also returns false for an empty path. In that case DirectoryInfo
                // throws, and the catch returns false.
                if (!CheckPathExist(path))
                {
                    DirectoryInfo di = new DirectoryInfo(path);
                    di.Create();
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
                return false;
            }
        }

        public static List<FileInfo> GetFileList(string path, string fileFilter)
        {
            return GetFileList(path, fileFilter, SearchOption.TopDirectoryOnly);
        }

        public static List<FileInfo> GetFileList(string path, string fileFilter, SearchOption searchOption)
        {
            return GetFileList(path, fileFilter, null, searchOption);
        }

        public static List<FileInfo> GetFileList(string path, string fileFilter, List<string> excludeFilter, SearchOption searchOption)
        {
            try
            {
                List<FileInfo> fileInfoList = new List<FileInfo>();
                List<string> excludeList = new List<string>();

                // A null or empty filter lists every file.
                string filterString = "*";
                if (!string.IsNullOrEmpty(fileFilter))
                    filterString = fileFilter;

                if (excludeFilter != null)
                    excludeList.AddRange(excludeFilter);

                DirectoryInfo downloadDir = new DirectoryInfo(path);
                // A missing directory yields an empty list, not an error.
                if (downloadDir.Exists)
                {
                    FileInfo[] fileList = downloadDir.GetFiles(filterString, searchOption);

                    for (int i = 0; i < fileList.Length; i++)
                    {
                        // Exclusion compares whole file names, with case, against Name, not full
                        // paths, so an excluded name is dropped in every subfolder when
                        // AllDirectories is used.
                        if (!excludeList.Contains(fileList[i].Name))
                        {
                            fileInfoList.Add(fileList[i]);
                        }
                    }
                }

                return fileInfoList;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
                return new List<FileInfo>();
            }
        }

        /// <summary>
        /// Deletes files matching fileFilter whose timestamps are all older than archiveThreshold,
        /// then removes the folder once no matching entries are left. This also applies to the
        /// starting folder itself. Returns false if any single deletion failed.
        /// </summary>
        public static bool CleanupFilesAndDirectories(string path, string fileFilter, DateTime archiveThreshold, List<string> fileExcludes, SearchOption searchOption)
        {
            try
            {
                bool retVal = true;
                DirectoryInfo downloadDir = new DirectoryInfo(path);
                // Only the top level of this folder is listed here; subfolders are handled by the
                // recursion further down. A missing path throws and is caught below as a failure.
                FileInfo[] remainingFiles = downloadDir.GetFiles(fileFilter);
                foreach (FileInfo file in remainingFiles)
                {
                    try
                    {
                        // Excludes are compared with the lower-cased extension including the dot,
                        // so entries must be written like ".xml". Entries without the dot or with
                        // upper-case letters never match.
                        if (fileExcludes != null && fileExcludes.Contains(file.Extension.ToLower(cultureInfo)))
                        {
                            continue;
                        }

                        // A file is deleted only when its write, access and creation times are all
                        // older than the threshold. A file read recently is kept, even if it has
                        // not been changed.
                        if (file.Exists && file.LastWriteTime < archiveThreshold && file.LastAccessTime < archiveThreshold && file.CreationTime < archiveThreshold)
                        {
                            file.Delete();
                            LoggerService.Info(string.Format(cultureInfo, "Datei {0} gelöscht.", file.FullName));
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod(), false);
                        LoggerService.Error(string.Format(cultureInfo, "Fehler beim Löschen der Datei {0}!", file.FullName));
                        retVal = false;
                    }
                }

                // Recursion is done by hand rather than through GetFiles with AllDirectories, so
                // each subdirectory can also be deleted once emptied, deepest folders first.
                if (searchOption == SearchOption.AllDirectories)
                {
                    DirectoryInfo[] directoryList = downloadDir.GetDirectories();
                    foreach (DirectoryInfo subDir in directoryList)
                    {
                        // The &= keeps a single failure anywhere in the tree as false, while the
                        // walk still visits every remaining subdirectory.
                        retVal &= CleanupFilesAndDirectories(subDir.FullName, fileFilter, archiveThreshold, fileExcludes, searchOption);
                    }
                }

                // The directory is removed only when nothing matching fileFilter remains in it.
                // Files not matching the filter do not count, and Delete is non-recursive, so a
                // folder still holding such entries fails here and sets retVal to false.
                if (downloadDir.GetFileSystemInfos(fileFilter).Length == 0)
                {
                    try
                    {
                        downloadDir.Delete();
                        LoggerService.Info(string.Format(cultureInfo, "Verzeichnis {0} gelöscht.", downloadDir.FullName));
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod(), false);
                        LoggerService.Error(string.Format(cultureInfo, "Fehler beim Löschen des Verzeichnisses {0}!", downloadDir.FullName));
                        retVal = false;
                    }
                }
                return retVal;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
                return false;
            }
        }

        #endregion UI functions

        #region Tools

        /// <summary>
        /// Gets the process start options for the specified command.
        /// </summary>
        /// <param name="command">string</param>
        public static ProcessStartInfo GetRemoteMaintenanceCommandOptions(string command)
        {
            try
            {
                if (!string.IsNullOrEmpty(command))
                {
                    // The working directory is the assembly's folder, so relative commands resolve
                    // there. An empty command returns null, which callers must handle.
                    ProcessStartInfo psi = new ProcessStartInfo(command)
                    {
                        WorkingDirectory = new AssemblyInfo().Directory,
                        WindowStyle = ProcessWindowStyle.Normal
                    };

                    return psi;
                }
                return null;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
                return null;
            }
        }

        /// <summary>
        /// Get a human readable filesize from the file size in bytes.
        /// </summary>
        /// <param name="fileSize">long</param>
        /// <returns>string</returns>
        public static string CreateReadableFileSize(long fileSize)
        {
            string[] suffix = { "B", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
            double fs = 0;
            int i = 0;

            if (fileSize > 0)
            {
                fs = fileSize;
                // The loop divides while the value is strictly above 1024, so exactly 1024 stays
                // "1024.000 B". 1536 gives "1.500 KB". It stops at the last suffix so the index
                // never overruns. Zero and negative sizes print "0.000 B".
                while (fs > 1024)
                {
                    fs /= 1024;
                    i++;
                    if (i == suffix.Length - 1)
                        break;
                }
            }

            // No culture is passed, so the decimal separator follows the current thread culture.
            return string.Format("{0:F3} {1}", fs, suffix[i]);
        }

        /// <summary>
        /// Use a <see cref="Uri"/> object to create a valid online string.
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public static string FixUri(string address)
        {
            try
            {
                string correctAddressString = string.Empty;

                if (!string.IsNullOrEmpty(address))
                {
                    Uri checkAdress = new Uri(address);
                    // An address that is not well-formed in its original form yields an empty
                    // string rather than an exception.
                    if (checkAdress.IsWellFormedOriginalString() == false)
                    {
                        return correctAddressString;
                    }

                    correctAddressString = checkAdress.Scheme + "://" + checkAdress.Host + ":" + checkAdress.Port + "/";

                    // Only the first pair of each "//" is collapsed in a single pass, so "///"
                    // becomes "//". The leading slash is stripped because the base already ends in
                    // "/".
                    string path = checkAdress.PathAndQuery.Replace("//", "/");
                    if (path.StartsWith("/"))
                        path = path.Substring(1);

                    correctAddressString += path;
                }
                return correctAddressString;
            }
            catch (Exception ex)
            {
                // A relative or unparsable address makes the Uri constructor throw; it surfaces
                // here as InvalidOperationException, not as an empty result.
                throw new InvalidOperationException("Fehler bei FixUri()!", ex);
            }
        }

        /// <summary>
        /// Fills up the <see cref="ImageList"/> with the current <see cref="Icon"/> or <see cref="Bitmap"/>.
        /// </summary>
        /// <param name="imageList"><see cref="ImageList"/></param>
        public static void FillTordelorImageList(ref ImageList imageList)
        {
            imageList.TransparentColor = Color.Transparent;
            // The resource set is loaded for the application culture and may fall back to the
            // neutral resources. Only Icon and Bitmap entries are added, keyed by resource name.
            // Adding a key that is already present adds a second image rather than replacing the
            // first.
            foreach (DictionaryEntry entry in Resources.ResourceManager.GetResourceSet(AssemblyConfig.GetAppCultureInfo(), true, true))
            {
                if (entry.Value.GetType() == typeof(Icon))
                {
                    Icon icon = (Icon)entry.Value;
                    imageList.Images.Add((string)entry.Key, icon);
                }
                else
                if (entry.Value.GetType() == typeof(Bitmap))
                {
                    Bitmap bitmap = (Bitmap)entry.Value;
                    imageList.Images.Add((string)entry.Key, bitmap);
                }
            }
        }

        /// <summary>
        /// Gets a checked LogLevel value.
        /// </summary>
        /// <param name="valueToCheck">StructsEnumCodes.LogLevel</param>
        /// <returns>StructsEnumCodes.LogLevel</returns>
        public static StructsEnumCodes.LogLevel GetCheckedLogLevel(StructsEnumCodes.LogLevel valueToCheck)
        {
            int levelValue = (int)valueToCheck;
            // Values from CLIENT to OFF pass through unchanged; any other integer, including
            // negative or out-of-range casts, falls back to CLIENT.
            if (levelValue >= (int)StructsEnumCodes.LogLevel.CLIENT && levelValue <= (int)StructsEnumCodes.LogLevel.OFF)
            {
                return valueToCheck;
            }
            else
            {
                return StructsEnumCodes.LogLevel.CLIENT;
            }
        }

        /// <summary>
        /// Gets a checked LogLevel string.
        /// </summary>
        /// <param name="valueToCheck">string</param>
        /// <returns>string</returns>
        public static string GetCheckedLogLevel(string valueToCheck)
        {
            switch (valueToCheck)
            {
                case "CLIENT":
                case "INFO":
                case "DEBUG":
                case "ERROR":
                case "WARN":
                case "FATAL":
                case "ALL":
                case "OFF":
                    return valueToCheck;
            }

            // Matching is case sensitive and exact. "info", " INFO" and null all return null,
            // unlike GetCheckedLogLevelCode, which falls back to CLIENT.
            return null;
        }

        /// <summary>
        /// Gets a checked LogLevel value.
        /// </summary>
        /// <param name="valueToCheck">string</param>
        /// <returns>StructsEnumCodes.LogLevel</returns>
        public static StructsEnumCodes.LogLevel GetCheckedLogLevelCode(string valueToCheck)
        {
            switch (valueToCheck)
            {
                case "CLIENT":
                    return StructsEnumCodes.LogLevel.CLIENT;

                case "INFO":
                    return StructsEnumCodes.LogLevel.INFO;

                case "DEBUG":
                    return StructsEnumCodes.LogLevel.DEBUG;

                case "ERROR":
                    return StructsEnumCodes.LogLevel.ERROR;

                case "WARN":
                    return StructsEnumCodes.LogLevel.WARN;

                case "FATAL":
                    return StructsEnumCodes.LogLevel.FATAL;

                case "ALL":
                    return StructsEnumCodes.LogLevel.ALL;

                case "OFF":
                    return StructsEnumCodes.LogLevel.OFF;
            }

            // An unknown, differently cased or null string yields CLIENT instead of failing.
            return StructsEnumCodes.LogLevel.CLIENT;
        }

        /// <summary>
        /// Sets a LogLevel of all Repositories.
        /// </summary>
        /// <param name="logLevel">StructsEnumCodes.LogLevel.</param>
        public static void SetLogLevel(StructsEnumCodes.LogLevel logLevel)
        {
            StructsEnumCodes.LogLevel level = GetCheckedLogLevel(logLevel);
            // GetCheckedLogLevel maps anything outside CLIENT..OFF to CLIENT, so this early return
            // fires only when INVALID itself has a value in that range.
            if (level == StructsEnumCodes.LogLevel.INVALID)
                return;

            var repositories = LogManager.GetAllRepositories();
            foreach (var r in repositories)
            {
                // Threshold and every existing logger level are set from the same name, so
                // ToString of the log level must match a level name in the repository's LevelMap.
                // A name it lacks, such as CLIENT when no such level is configured, makes the
                // indexer return null; a null Threshold then throws.
                r.Threshold = r.LevelMap[level.ToString()];
                // The cast assumes each repository is a log4net Hierarchy, the default repository
                // type; any other repository type throws InvalidCastException here.
                var hierarchy = (Hierarchy)r;
                var loggers = hierarchy.GetCurrentLoggers();
                foreach (var logger in loggers)
                {
                    ((Logger)logger).Level = hierarchy.LevelMap[level.ToString()];
                }
            }

            // After all repositories are updated, the root logger of the default repository is
            // also set, so loggers created later without their own level inherit the new level.
            Hierarchy defaultHierarchy = (Hierarchy)LogManager.GetRepository();
            Logger rootLogger = defaultHierarchy.Root;
            rootLogger.Level = defaultHierarchy.LevelMap[level.ToString()];
        }

        #endregion Tools
    }
}
