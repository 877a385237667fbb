using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GALROVEL.FilterEditor.Library.DropDownPanelLibrary
{
    /// <summary>
    /// A read-only box with a button that drops DropDownControl down below it. The value chosen in
    /// the dropped control (an IDropDownAware) becomes Value and its text is shown in the box.
    /// </summary>
    public class DropDownPanel : UserControl
    {
        private readonly TextBox _text;
        private readonly Button _button;
        private readonly ToolStripDropDown _dropDown;
        private Control _dropDownControl;
        private object _value;

        public event DropDownValueChangedEventHandler ValueChanged;
        public event DropDownValueChangedEventHandler FinishEditing;

        public DropDownPanel()
        {
            _text = new TextBox { ReadOnly = true, Dock = DockStyle.Fill };
            _button = new Button { Text = "...", Dock = DockStyle.Right, Width = 20 };
            _button.Click += (s, e) => ShowDropDown();
            _text.KeyDown += (s, e) => OnKeyDown(e);
            _dropDown = new ToolStripDropDown { AutoClose = true, Padding = Padding.Empty };
            Controls.Add(_text);
            Controls.Add(_button);
        }

        public Control DropDownControl
        {
            get { return _dropDownControl; }
            set
            {
                _dropDown.Items.Clear();
                _dropDownControl = value;
                if (value == null) return;
                _dropDown.Items.Add(new ToolStripControlHost(value) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = value.Size });
                var aware = value as IDropDownAware;
                if (aware != null)
                {
                    aware.ValueChanged += AwareValueChanged;
                    aware.FinishEditing += AwareFinishEditing;
                }
            }
        }

        public object Value
        {
            get { return _value; }
            set
            {
                _value = value;
                _text.Text = value == null ? string.Empty : value.ToString();
                var aware = _dropDownControl as IDropDownAware;
                if (aware != null) aware.Value = value;
            }
        }

        /// <summary>
        /// Selects the tree node whose lookup id is the given one; nothing changes when none has it.
        /// </summary>
        public void SetValue(long id)
        {
            var tree = _dropDownControl as TreeView;
            if (tree == null) return;
            var node = AllNodes(tree.Nodes).OfType<ILookupItem<long>>().FirstOrDefault(o => o.Id == id);
            if (node != null) Value = node;
        }

        private static System.Collections.Generic.IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (var child in AllNodes(node.Nodes)) yield return child;
            }
        }

        private void ShowDropDown()
        {
            if (_dropDownControl == null) return;
            _dropDown.Show(this, new Point(0, Height));
            _dropDownControl.Focus();
        }

        private void AwareValueChanged(object sender, DropDownValueChangedEventArgs e)
        {
            _value = e.Value;
            _text.Text = e.Value == null ? string.Empty : e.Value.ToString();
            if (ValueChanged != null) ValueChanged(this, e);
        }

        /// <summary>
        /// A null value means the choice was cancelled: the drop down closes and Value stays.
        /// </summary>
        private void AwareFinishEditing(object sender, DropDownValueChangedEventArgs e)
        {
            _dropDown.Close();
            if (e.Value != null) Value = e.Value;
            if (FinishEditing != null) FinishEditing(this, e);
        }
    }
}
