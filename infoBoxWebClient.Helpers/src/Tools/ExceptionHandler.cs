/*
 * Writes exception details to ClientToolbox.Logger and can show them in an error box. The four
 * shorter HandleException overloads all pass into the one taking a message, method and flag, which
 * defaults to an empty message, no method and a shown box. The two event handlers fit the
 * thread-exception and unhandled-exception callback signatures. Each logs the error, shows an
 * error box, writes a termination banner and then ends the process with exit code 574.
 */
namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
    using System;
    using System.Text;
    using Reflection = System.Reflection;
    using Threading = System.Threading;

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

        /// <summary>
        /// The log entries come in a fixed order: the caller's text, then the failing method with
        /// its parameter list, then the exception with its stack data. The message box is shown
        /// only after all of these are written.
        /// </summary>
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
                // ReflectedType is the type through which this MethodBase was obtained, so the
                // line reads like "Namespace.Type.Method".
                ClientToolbox.Logger.Error(@"Fehler in Methode " + methodBase.ReflectedType.FullName + "." +
                                        methodBase.Name);

                ClientToolbox.Logger.Error(@"Parameter: ");
                foreach (System.Reflection.ParameterInfo pi in methodBase.GetParameters())
                {
                    // Each ParameterInfo prints as its type and name, such as "    System.String
                    // path". The argument values are not available here.
                    ClientToolbox.Logger.Error(@"    " + pi);
                }
            }

            // Default Logger
            ClientToolbox.Logger.Error(exception.Message, exception);

            // Optionale MessageBox anzeigen
            if (showMessageBox)
            {
                TordelorMessageBox.ShowError(exception.Message);
            }
        }

        /// <summary>
        /// The sender must be non-null, because its type is put into the text. The banner includes
        /// the version of the assembly that AssemblyInfo's default constructor picks.
        /// </summary>
        public static void HandleThreadExceptionEvent(object sender, Threading.ThreadExceptionEventArgs exceptionArgs)
        {
            string msg = string.Format(AssemblyConfig.GetAppCultureInfo(),
                "Unbehandelte ThreadException vom Objekt {0} abgefangen.", sender.GetType());

            ClientToolbox.Logger.Error(msg, exceptionArgs.Exception);
            TordelorMessageBox.ShowError(msg);
            var sb = new StringBuilder("\n");
            var terminationMsg = string.Empty;
            sb.AppendLine("Applikation mit Fehlern beendet...");
            sb.AppendLine("Version: " + new AssemblyInfo().Version);
            sb.AppendLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");

            terminationMsg = sb.ToString();

            ClientToolbox.Logger.Info(terminationMsg);

            // The banner also goes to the data-import, service and shipping loggers. A logger gets
            // it only when it is not equal to the main logger, so a shared logger receives it
            // once.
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

            // Ends the process at once with exit code 574.
            Environment.Exit(574);
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Works like the thread handler, but the banner goes only to the main logger.
        /// ExceptionObject must be an Exception for the cast to succeed.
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
}
