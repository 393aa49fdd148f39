// Stand-in for the outside library JR.Utils.GUI.Forms (not served by any registry here):
// the members the product calls, handing on to the framework's MessageBox.
using System.Drawing;
using System.Windows.Forms;

namespace JR.Utils.GUI.Forms
{
    public static class FlexibleMessageBox
    {
        /// <summary>The font the caller wants; the framework's MessageBox keeps the system font.</summary>
        public static Font FONT { get; set; }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
