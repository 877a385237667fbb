using System;
using System.Windows.Forms;

namespace HSMControlApplication
{
    /// <summary>
    /// The progress of an import. Max, Current and Close are called from the worker thread, so
    /// each is carried to the form's own thread.
    /// </summary>
    public class ProgressForm1 : Form
    {
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Fill };

        public ProgressForm1()
        {
            Text = "Progress";
            Controls.Add(progressBar);
            ClientSize = new System.Drawing.Size(360, 30);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
        }

        public int Max
        {
            get { return progressBar.Maximum; }
            set { OnOwnThread(() => progressBar.Maximum = value); }
        }

        public int Current
        {
            get { return progressBar.Value; }
            set { OnOwnThread(() => progressBar.Value = Math.Min(value, progressBar.Maximum)); }
        }

        public new void Close()
        {
            OnOwnThread(base.Close);
        }

        private void OnOwnThread(Action action)
        {
            if (InvokeRequired)
                Invoke(action);
            else
                action();
        }
    }
}
