// Stand-in for the log4net RichTextBoxAppender, which no log4net package here contains:
// appends each rendered event to a RichTextBox found by form and control name, coloured by level.
using System;
using System.Drawing;
using System.Windows.Forms;
using log4net.Appender;
using log4net.Core;

namespace log4net.Appender
{
    public class RichTextBoxAppender : AppenderSkeleton
    {
        /// <summary>Name of the open form that holds the box.</summary>
        public string FormName { get; set; }

        /// <summary>Name of the RichTextBox control inside that form.</summary>
        public string TextBoxName { get; set; }

        protected override bool RequiresLayout => true;

        protected override void Append(LoggingEvent loggingEvent)
        {
            Form form = FormName == null ? null : Application.OpenForms[FormName];
            if (form == null || form.IsDisposed)
                return;
            Control[] found = form.Controls.Find(TextBoxName ?? string.Empty, true);
            if (found.Length == 0 || !(found[0] is RichTextBox box))
                return;

            string text = RenderLoggingEvent(loggingEvent);
            Color color = loggingEvent.Level >= Level.Error ? Color.Red
                : loggingEvent.Level >= Level.Warn ? Color.DarkOrange : Color.Black;
            Action append = () =>
            {
                box.SelectionStart = box.TextLength;
                box.SelectionLength = 0;
                box.SelectionColor = color;
                box.AppendText(text);
                box.ScrollToCaret();
            };
            if (box.InvokeRequired)
                box.BeginInvoke(append);
            else
                append();
        }
    }
}
