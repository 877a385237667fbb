/*
 * Displays the given text in a read-only multiline box that fills the form; lines are not wrapped,
 * so long lines scroll sideways.
 */
using System.Windows.Forms;

namespace HSMControlApplication
{
    /// <summary>Shows a text (properties, metadata, a job's request) read-only.</summary>
    public class TapeInfoForm : Form
    {
        private readonly TextBox infoTextBox = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill };

        public TapeInfoForm(string text)
        {
            Text = "Info";
            infoTextBox.Text = text;
            Controls.Add(infoTextBox);
            ClientSize = new System.Drawing.Size(480, 360);
        }
    }
}
