/*
 * Static front end that shows messages through FlexibleMessageBox and input prompts through
 * InputBox. Every message call funnels into the four-argument Show. It decides from PreventShow,
 * ForceShow and whether any form is open whether to display, brings the application's first form
 * to the front afterwards, and logs the message at a level picked from the icon. The two flags are
 * process-wide static state: Show clears ForceShow after each message call, while PreventShow
 * stays set until changed. The input overloads fill in null caption, prompt and default value and
 * the Any validation type before calling InputBox.
 */
using System;
using SimpleDialog;
using JR.Utils.GUI.Forms;
using System.Windows.Forms;

namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
    public static class TordelorMessageBox
    {
        #region Eigenschaften / Properties

        /// <summary>
        /// One-shot override that allows a dialog even when no form is open; Show clears it after
        /// every call, whether or not a dialog appeared.
        /// </summary>
        public static Boolean ForceShow { get; set; }

        /// <summary>
        /// Suppresses every dialog until reset; messages are still logged.
        /// </summary>
        public static Boolean PreventShow { get; set; }

        #endregion

        /// <summary>
        /// Shorthand overloads default to caption 'Information', an OK button and the information
        /// icon.
        /// </summary>
        public static DialogResult Show(String message) { return TordelorMessageBox.Show(message, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information); }
        public static DialogResult Show(String message, String caption) { return TordelorMessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information); }
        public static DialogResult Show(String message, String caption, MessageBoxButtons buttons) { return TordelorMessageBox.Show(message, caption, buttons, MessageBoxIcon.Information); }
        public static DialogResult Show(String message, String caption, MessageBoxIcon icon) { return TordelorMessageBox.Show(message, caption, MessageBoxButtons.OK, icon); }

        public static DialogResult Show(String message, String caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Stays None when no dialog is shown, so callers can tell a suppressed dialog from a
            // user choice.
            DialogResult result = DialogResult.None;

            // PreventShow wins over ForceShow; when no form is open, for example during startup, a
            // dialog appears only if ForceShow is set.
            if (!TordelorMessageBox.PreventShow)
                if (Application.OpenForms.Count > 0 || TordelorMessageBox.ForceShow)
                {
                    // The font is a static setting of FlexibleMessageBox, so it is set again
                    // before each display.
                    FlexibleMessageBox.FONT = ClientToolbox.DefaultFontSansSerif;
                    result = FlexibleMessageBox.Show(message, caption, buttons, icon);
                    AppToFront();
                }

            // Logs by icon name: None falls through to Debug, Warning goes to Warn and Stop to
            // Fatal. MessageBoxIcon defines several names for the same value and Enum.GetName
            // returns only one of them, so for aliased icons the case taken follows that returned
            // name.
            switch (Enum.GetName(typeof(MessageBoxIcon), icon))
            {
                case "Information": ClientToolbox.Logger.Info("Dialog Message: " + message); break;
                case "Asterisk": ClientToolbox.Logger.Info("Dialog Message: " + message); break;
                case "Question": ClientToolbox.Logger.Info("Dialog Message: " + message); break;
                case "Warning": ClientToolbox.Logger.Warn("Dialog Message: " + message); break;
                case "Error": ClientToolbox.Logger.Error("Dialog Message: " + message); break;
                case "Stop": ClientToolbox.Logger.Fatal("Dialog Message: " + message); break;
                default: ClientToolbox.Logger.Debug("Dialog Message: " + message); break;
            }

            // Reset on every path so a ForceShow set for one message does not carry over to the
            // next.
            ForceShow = false;

            return result;
        }
        /// <summary>
        /// Brings the first open form in front of other windows by switching TopMost on and
        /// straight off again, which raises the window without leaving it pinned on top.
        /// </summary>
        private static void AppToFront()
        {
            if (Application.OpenForms.Count > 0)
            {
                Form firstForm = Application.OpenForms[0];

                // -------------"Code to jump on top of all windows" ----------------

                if (firstForm.InvokeRequired)
                {
                    // Off the UI thread the method re-runs itself on the form's thread through
                    // Invoke, which blocks until it finishes.
                    firstForm.Invoke((Action)AppToFront);
                }
                else
                {
                    firstForm.TopMost = true;
                    firstForm.TopMost = false;
                }

            }
        }

        /// <summary>
        /// Preset variants: warning, error and fatal use OK by default with German captions, and
        /// ShowQuestion defaults to Yes, No and Cancel.
        /// </summary>
        public static DialogResult ShowWarning(String message) { return TordelorMessageBox.Show(message, "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
        public static DialogResult ShowWarning(String message, String caption, MessageBoxButtons buttons) { return TordelorMessageBox.Show(message, caption, buttons, MessageBoxIcon.Warning); }
        public static DialogResult ShowError(String message) { return TordelorMessageBox.Show(message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        public static DialogResult ShowError(String message, String caption, MessageBoxButtons buttons) { return TordelorMessageBox.Show(message, caption, buttons, MessageBoxIcon.Error); }
        public static DialogResult ShowFatal(String message) { return TordelorMessageBox.Show(message, "Fataler Fehler", MessageBoxButtons.OK, MessageBoxIcon.Stop); }
        public static DialogResult ShowQuestion(String message) { return TordelorMessageBox.Show(message, "Frage", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question); }
        public static DialogResult ShowQuestion(String message, String caption) { return TordelorMessageBox.Show(message, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question); }
        public static DialogResult ShowQuestion(String message, String caption, MessageBoxButtons buttons) { return TordelorMessageBox.Show(message, caption, buttons, MessageBoxIcon.Question); }
        public static DialogResult ShowQuestion(String message, String caption, MessageBoxButtons buttons, MessageBoxIcon icon) { return TordelorMessageBox.Show(message, caption, buttons, icon); }

        /// <summary>
        /// Input overloads pass null for caption, prompt and default value, and Any validation
        /// unless another type is given; the entered text comes back through input.
        /// </summary>
        public static DialogResult ShowInputDialog(out String input) { return TordelorMessageBox.ShowInputDialog(null, null, null, out input, InputBoxResultType.Any); }
        public static DialogResult ShowInputDialog(out String input, InputBoxResultType validationType) { return TordelorMessageBox.ShowInputDialog(null, null, null, out input, validationType); }
        public static DialogResult ShowInputDialog(String caption, out String input) { return TordelorMessageBox.ShowInputDialog(caption, null, null, out input, InputBoxResultType.Any); }
        public static DialogResult ShowInputDialog(String caption, out String input, InputBoxResultType validationType) { return TordelorMessageBox.ShowInputDialog(caption, null, null, out input, validationType); }
        public static DialogResult ShowInputDialog(String caption, String prompt, out String input) { return TordelorMessageBox.ShowInputDialog(caption, prompt, null, out input, InputBoxResultType.Any); }
        public static DialogResult ShowInputDialog(String caption, String prompt, out String input, InputBoxResultType validationType) { return TordelorMessageBox.ShowInputDialog(caption, prompt, null, out input, validationType); }
        public static DialogResult ShowInputDialog(String caption, String prompt, String defaultValue, out String input, InputBoxResultType validationType) { return InputBox.ShowDialog(caption, prompt, defaultValue, out input, validationType); }

        public static DialogResult ShowPasswordInputDialog(out String input) { return TordelorMessageBox.ShowPasswordInputDialog(null, null, null, out input, InputBoxResultType.Any); }
        public static DialogResult ShowPasswordInputDialog(out String input, InputBoxResultType validationType) { return TordelorMessageBox.ShowPasswordInputDialog(null, null, null, out input, validationType); }
        public static DialogResult ShowPasswordInputDialog(String caption, out String input) { return TordelorMessageBox.ShowPasswordInputDialog(caption, null, null, out input, validationType: InputBoxResultType.Any); }
        public static DialogResult ShowPasswordInputDialog(String caption, out String input, InputBoxResultType validationType) { return TordelorMessageBox.ShowPasswordInputDialog(caption, null, null, out input, validationType); }
        public static DialogResult ShowPasswordInputDialog(String caption, String prompt, out String input) { return TordelorMessageBox.ShowPasswordInputDialog(caption, prompt, null, out input, InputBoxResultType.Any); }
        public static DialogResult ShowPasswordInputDialog(String caption, String prompt, out String input, InputBoxResultType validationType) { return TordelorMessageBox.ShowPasswordInputDialog(caption, prompt, null, out input, validationType); }
        /// <summary>
        /// Differs from the matching ShowInputDialog only by passing true as the last
        /// InputBox.ShowDialog argument.
        /// </summary>
        public static DialogResult ShowPasswordInputDialog(String caption, String prompt, String defaultValue, out String input, InputBoxResultType validationType) { return InputBox.ShowDialog(caption, prompt, defaultValue, out input, validationType, true); }
    }
}
