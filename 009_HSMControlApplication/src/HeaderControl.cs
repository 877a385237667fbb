using System;
using System.Drawing;
using System.Windows.Forms;

namespace HSMControlApplication
{
    /// <summary>
    /// The bar above a list: the path of the list, an Up button (back to the previous list), an
    /// Expand button (load more rows) and a Filter button. The setters may be called from worker
    /// threads and marshal to the control's thread.
    /// </summary>
    public class HeaderControl : UserControl
    {
        public enum Filtering { empty, filter }

        private readonly Label _label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true };
        private readonly Button _upButton = new Button { Text = "Up", Dock = DockStyle.Right, Width = 40 };
        private readonly Button _expandButton = new Button { Text = "More", Dock = DockStyle.Right, Width = 48 };
        private readonly Button _filterButton = new Button { Text = "Filter", Dock = DockStyle.Right, Width = 48 };
        private bool _upAvailable = true;

        public event EventHandler UpButtonClick;
        public event EventHandler ExpandButtonClick;
        public event EventHandler FilterButtonClick;

        public HeaderControl()
        {
            Height = 22;
            Controls.Add(_label);
            Controls.Add(_filterButton);
            Controls.Add(_expandButton);
            Controls.Add(_upButton);
            _upButton.Click += (s, e) => UpButtonClick?.Invoke(this, e);
            _expandButton.Click += (s, e) => ExpandButtonClick?.Invoke(this, e);
            _filterButton.Click += (s, e) => FilterButtonClick?.Invoke(this, e);
        }

        private void OnUi(Action action)
        {
            if (InvokeRequired)
                Invoke(action);
            else
                action();
        }

        public void SetLabelText(string text)
        {
            OnUi(() => _label.Text = text);
        }

        public void SetLabelBackColor(Color color)
        {
            OnUi(() => _label.BackColor = color);
        }

        public void SetFilterAvailability(bool available)
        {
            OnUi(() => _filterButton.Enabled = available);
        }

        public void SetUpAvailability(bool available)
        {
            _upAvailable = available;
            OnUi(() => _upButton.Enabled = available);
        }

        public bool GetGoUPAvailability()
        {
            return _upAvailable;
        }

        /// <summary>Shows whether a filter is applied to the list.</summary>
        public void SetFilterButtonImageList(Filtering filtering)
        {
            OnUi(() => _filterButton.Text = filtering == Filtering.filter ? "Filter*" : "Filter");
        }
    }
}
