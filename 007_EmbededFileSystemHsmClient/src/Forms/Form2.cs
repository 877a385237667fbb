using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace EmbededFileSystemHsmClient
{
    /// <summary>
    /// The message consumer: shows the prompts the server adds for this client's jobs as the given
    /// HsmHelper raises them, and saves the user's Yes or No on the selected one. While the main
    /// window runs, that is its helper: the server sends the user's notifications to the address of
    /// the user's latest call, the main window's.
    /// </summary>
    public class Form2 : XtraForm
    {
        private readonly HsmHelper _hsmHelper;
        private readonly List<Prompt> _prompts = new List<Prompt>();
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill };

        public Form2(HsmHelper hsmHelper)
        {
            _hsmHelper = hsmHelper;
            Text = "HSM client: messages";
            Width = 500;
            Height = 300;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
            var no = new Button { Text = "No" };
            var yes = new Button { Text = "Yes" };
            no.Click += (s, e) => Answer(false);
            yes.Click += (s, e) => Answer(true);
            buttons.Controls.Add(no);
            buttons.Controls.Add(yes);
            Controls.Add(_list);
            Controls.Add(buttons);
            _hsmHelper.PromptAdded += OnPromptAdded;
            _hsmHelper.PromptDeleted += OnPromptDeleted;
        }

        private void OnPromptAdded(object sender, PromptEventArgs e) => OnUiThread(() => Add(e.Prompt));

        private void OnPromptDeleted(object sender, PromptEventArgs e) => OnUiThread(() => Remove(e.PromptId));

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The main window's helper outlives this window.
            _hsmHelper.PromptAdded -= OnPromptAdded;
            _hsmHelper.PromptDeleted -= OnPromptDeleted;
            base.OnFormClosed(e);
        }

        private void OnUiThread(Action action)
        {
            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }

        private void Add(Prompt prompt)
        {
            _prompts.Add(prompt);
            _list.Items.Add(prompt.PromptMessage + (prompt.PromptPath == null ? "" : " (" + prompt.PromptPath + ")"));
            if (_list.SelectedIndex < 0)
                _list.SelectedIndex = 0;
        }

        private void Remove(long promptId)
        {
            var index = _prompts.FindIndex(o => o.PromptId == promptId);
            if (index < 0)
                return;
            _prompts.RemoveAt(index);
            _list.Items.RemoveAt(index);
        }

        /// <summary>Saves the answer on the selected prompt, which then leaves the list.</summary>
        private void Answer(bool answer)
        {
            var index = _list.SelectedIndex;
            if (index < 0)
                return;
            var prompt = _prompts[index];
            prompt.PromptAnswer = answer;
            _hsmHelper.SavePrompt(prompt);
            Remove(prompt.PromptId);
        }
    }
}
