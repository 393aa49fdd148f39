using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace SimpleDialog
{
    /// <summary>
    /// A small input dialog: a prompt, one text box (masked for passwords), OK and Cancel.
    /// OK is only accepted when the text can be read as the requested <see cref="InputBoxResultType"/>.
    /// </summary>
    public static class InputBox
    {
        /// <summary>
        /// Returns the result of the button that closed the dialog. input holds the typed text only
        /// for OK and is an empty string otherwise. A null caption, prompt or default is shown as
        /// empty.
        /// </summary>
        public static DialogResult ShowDialog(String caption, String prompt, String defaultValue, out String input, InputBoxResultType validationType, bool password = false)
        {
            using (Form form = new Form())
            {
                Label label = new Label { Text = prompt ?? String.Empty, AutoSize = true, Location = new Point(12, 12) };
                TextBox textBox = new TextBox { Text = defaultValue ?? String.Empty, Location = new Point(12, 36), Width = 296, UseSystemPasswordChar = password };
                Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(152, 68) };
                Button buttonCancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(233, 68) };

                form.Text = caption ?? String.Empty;
                form.ClientSize = new Size(320, 102);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
                form.AcceptButton = buttonOk;
                form.CancelButton = buttonCancel;
                form.FormClosing += (sender, e) =>
                {
                    // Only OK is checked. Enter also triggers OK through AcceptButton, while
                    // Cancel, Esc and the window's close box skip the check.
                    if (form.DialogResult == DialogResult.OK && !IsValid(textBox.Text, validationType))
                    {
                        MessageBox.Show("Die Eingabe ist kein gültiger Wert vom Typ " + validationType + ".", form.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Cancelling the close keeps the dialog open with the typed text, so the
                        // user can correct it.
                        e.Cancel = true;
                    }
                };

                DialogResult result = form.ShowDialog();
                input = result == DialogResult.OK ? textBox.Text : String.Empty;
                return result;
            }
        }

        /// <summary>
        /// Checks whether the text can be read as the given type.
        /// </summary>
        public static bool IsValid(String text, InputBoxResultType validationType)
        {
            // Numbers and dates follow the current culture. Under de-DE "1,5" is a valid Decimal
            // of 1.5, and "300" fails for Byte because it exceeds 255.
            CultureInfo culture = CultureInfo.CurrentCulture;
            switch (validationType)
            {
                case InputBoxResultType.Boolean: return Boolean.TryParse(text, out _);
                case InputBoxResultType.Byte: return Byte.TryParse(text, NumberStyles.Integer, culture, out _);
                // Exactly one character is accepted, so "" and "ab" fail.
                case InputBoxResultType.Char: return Char.TryParse(text, out _);
                case InputBoxResultType.Date: return DateTime.TryParse(text, culture, DateTimeStyles.None, out _);
                case InputBoxResultType.Decimal: return Decimal.TryParse(text, NumberStyles.Number, culture, out _);
                case InputBoxResultType.Double: return Double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, culture, out _);
                case InputBoxResultType.Float: return Single.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, culture, out _);
                case InputBoxResultType.Int16: return Int16.TryParse(text, NumberStyles.Integer, culture, out _);
                case InputBoxResultType.Int32: return Int32.TryParse(text, NumberStyles.Integer, culture, out _);
                case InputBoxResultType.Int64: return Int64.TryParse(text, NumberStyles.Integer, culture, out _);
                case InputBoxResultType.UInt16: return UInt16.TryParse(text, NumberStyles.Integer, culture, out _);
                case InputBoxResultType.UInt32: return UInt32.TryParse(text, NumberStyles.Integer, culture, out _);
                case InputBoxResultType.UInt64: return UInt64.TryParse(text, NumberStyles.Integer, culture, out _);
                // Any other type accepts every text, including an empty one.
                default: return true;
            }
        }
    }
}
