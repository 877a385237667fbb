namespace GALROVEL.FilterEditor
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using Library.ConditionInfo;
    using Library.DropDownPanelLibrary;
    using Galrovel.Common;

    public partial class EditableLink : UserControl
    {
        /// <summary>
        /// Set true only while an edit is open and the current entry should be kept; EndEdit always
        /// clears it, so an edit closed without a trigger is discarded.
        /// </summary>
        private bool _acceptChangedValue;
        /// <summary>
        /// Becomes true once any edit has stored a value, and never goes back to false; the
        /// remove-when-empty path in ValueLeave depends on it.
        /// </summary>
        private bool _edited;
        /// <summary>
        /// One hook shared by every instance, so each BeginEdit hands it the editor now in use
        /// together with EndEdit as the callback.
        /// </summary>
        private static readonly WinHook _hook = new WinHook();

        /// <summary>
        /// Initializes a new instance of the <see cref="EditableLink"/> class.
        /// </summary>
        public EditableLink()
        {
            InitializeComponent();
            _edited = false;
            // The placeholder text means "no value"; Text, BeginEdit and EndEdit all test for it
            // by comparing strings.
            _lnkValue.Text = LocalizationRes.Value_DefaultValue;
            _datePicker.Margin = new Padding(0);
            _datePicker.Text = string.Empty;
            RemoveAfterEditingWhenEmpty = false;
            // NumericUpDown caps its value at 100 by default, so the limit is raised here before
            // any value is loaded into it.
            _numValue.Maximum = new decimal(int.MaxValue);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is read only.
        /// </summary>
        /// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Gets or sets the type of the visual.
        /// </summary>
        /// <value>The type of the visual.</value>
        public DataType VisualType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [remove after editing when empty].
        /// </summary>
        /// <value><c>true</c> if [remove after editing when empty]; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool RemoveAfterEditingWhenEmpty { get; set; }

        /// <summary>
        /// Sets the items.
        /// </summary>
        /// <value>The items.</value>
        [Browsable(false)]
        public IList<ListItem> Items
        {
            set { _bindingSource.DataSource = value; }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public override string Text
        {
            // Reports the placeholder as an empty string, so an empty value read back through Text
            // does not show up as the prompt.
            get { return _lnkValue.Text.Equals(LocalizationRes.Value_DefaultValue) ? string.Empty : _lnkValue.Text; }
            // Null or empty input puts the placeholder back, so the link never shows blank and
            // always stays clickable.
            set { _lnkValue.Text = string.IsNullOrEmpty(value) ? LocalizationRes.Value_DefaultValue : value; }
        }

        /// <summary>
        /// Ends any pending edit.
        /// </summary>
        public override void ResetText()
        {
            // ResetText closes any open editor instead of clearing the text; whether the entry is
            // kept depends on _acceptChangedValue.
            EndEdit();
        }

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        /// <value>The tag.</value>
        public object Tag
        {
            // Tag is forwarded to the link, so the stored value moves with the text shown and
            // EndEdit can raise ValueChanged carrying it.
            get { return _lnkValue.Tag; }
            set { _lnkValue.Tag = value; }
        }

        /// <summary>
        /// Occurs when [value changed].
        /// </summary>
        internal event EditableLinkValueChanged ValueChanged;

        /// <summary>
        /// Occurs when [value editing].
        /// </summary>
        internal event EventHandler ValueEditing;

        /// <summary>
        /// Occurs when [value edited].
        /// </summary>
        internal event EventHandler ValueEdited;

        /// <summary>
        /// Handles the LinkClicked event of the ValueLink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void ValueLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!IsReadOnly) BeginEdit();
        }

        /// <summary>
        /// Handles the KeyDown event of the ValueText control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void ValueKeyDown(object sender, KeyEventArgs e)
        {
            // Escape clears acceptance before EndEdit runs, so the editor is reset and no
            // ValueChanged is raised.
            if (e.KeyCode == Keys.Escape)
            {
                _acceptChangedValue = false;
                EndEdit();
            }

            if (e.KeyCode == Keys.Return)
            {
                // Return accepts masked text only when it parses as DateTime, and a picker only
                // when its value is not DateTime.MinValue; every other editor is accepted
                // outright.
                if (sender is MaskedTextBox)
                    _acceptChangedValue = !(((MaskedTextBox) sender).ValidateText() == null);
                else if (sender is DateTimePicker)
                    _acceptChangedValue = DateTime.MinValue != (((DateTimePicker) sender).SelectedDateTime);
                else
                    _acceptChangedValue = true;

                EndEdit();
            }

            // Runs after any key, so an editor left by other means later (focus change, hook
            // callback) keeps what was typed; EndEdit clears it again.
            _acceptChangedValue = true;
        }

        /// <summary>
        /// Handles the Leave event of the ValueText control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ValueLeave(object sender, EventArgs e)
        {
            // A leave after an earlier stored edit with an empty editor disposes the whole
            // control; the edit is still reported as ended (the owner hides its accept button),
            // but EndEdit is skipped, since the instance is gone.
            if (_edited && RemoveAfterEditingWhenEmpty) if (CanRemoveValue)
            {
                if (ValueEdited != null) ValueEdited(this, EventArgs.Empty);
                Dispose(true);
                return;
            }
            EndEdit();
        }

        /// <summary>
        /// Numerics the value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void NumericValueChanged(object sender, EventArgs e)
        {
            _acceptChangedValue = true;
        }

        /// <summary>
        /// Datepickers the selected date time changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void DatePickerSelectedDateTimeChanged(object sender, EventArgs e)
        {
            _acceptChangedValue = true;
        }

        /// <summary>
        /// Combo Tree Value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ComboTreeValueChanged(object sender, DropDownValueChangedEventArgs e)
        {
            _acceptChangedValue = true;
        }

        /// <summary>
        /// Combo tree value edited.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ComboTreeFinishEditing(object sender, DropDownValueChangedEventArgs e)
        {
            _acceptChangedValue = true;
        }

        /// <summary>
        /// Begins the edit.
        /// </summary>
        private void BeginEdit()
        {
            // Raised before any editor is shown, so listeners see the old text and Tag.
            if (ValueEditing != null) ValueEditing(this, EventArgs.Empty);
            // Decided by comparing with the placeholder; a real value whose text equals the
            // placeholder would count as empty.
            var hasData = !_lnkValue.Text.Equals(LocalizationRes.Value_DefaultValue);
            _lnkValue.Visible = false;

            _comboValues.Visible = false;

            _comboTree.Visible = false;

            _numValue.Visible = false;

            _maskTxtDateTime.Visible = false;

            _datePicker.Visible = false;

            // Every editor but the text box was hidden above, and each branch makes only its own
            // editor visible; an unknown DataType throws with the link already hidden.
            switch (VisualType)
            {
                case DataType.SimpleString:
                    _txtValue.Visible = true;
                    _hook.AssignControl(_txtValue, EndEdit);
                    if (hasData) _txtValue.Text = _lnkValue.Text;
                    _txtValue.Focus();
                    break;
                case DataType.SimpleNumeric:
                    _numValue.Visible = true;
                    _hook.AssignControl(_numValue, EndEdit);
                    if (hasData)
                    {
                        decimal value;
                        // Text that does not parse as decimal leaves the spinner on its previous
                        // value and does not throw.
                        if (decimal.TryParse(_lnkValue.Text, out value)) _numValue.Value = value;
                    }
                    _numValue.Focus();
                    break;
                case DataType.FlatListString:
                case DataType.FlatListNumeric:
                    _comboValues.Visible = true;
                    _hook.AssignControl(_comboValues, EndEdit);
                    if (hasData) _comboValues.Text = _lnkValue.Text;
                    _comboValues.Select();

                    // A list that has items is accepted by default, so leaving without pressing
                    // Return stores the selection shown.
                    if (_comboValues.Items.Count > 0) _acceptChangedValue = true;
                    break;
                case DataType.TreeListString:
                case DataType.TreeListNumeric:
                    _comboTree.Visible = true;
                    _hook.AssignControl(_comboTree, EndEdit);
                    // The drop-down tree is built on the first edit only and then reused, so later
                    // changes to Items do not reach it.
                    if (_comboTree.DropDownControl == null)
                    {
                        var treeControl = new DropDownTree
                                            {
                                                BorderStyle = BorderStyle.None,
                                                Size = new System.Drawing.Size(200, 300),
                                                RightToLeft = RightToLeft,
                                                RightToLeftLayout = true
                                            };
                        var list = _bindingSource.DataSource as IList<ListItem>;
                        if (list != null)
                        {
                            // Value and ParentValue are cast to int and every item is cast to
                            // HierarchyListItem, so a list holding other ListItem types or non-int
                            // values throws here.
                            var ddnList = list.ToHierarchy(e => new DropDownNode((int)e.Value, e.Text) { Tag = e },
                                k => (int)k.Value, p => (int)((HierarchyListItem)p).ParentValue,
                                (ddn1, ddn2) => ddn1.Nodes.Add((DropDownNode)ddn2)).ToArray();

                            treeControl.Nodes.AddRange(ddnList);
                        }
                        _comboTree.DropDownControl = treeControl;
                        _comboTree.ValueChanged += ComboTreeValueChanged;
                        _comboTree.FinishEditing += ComboTreeFinishEditing;
                    }
                    // Expects Tag to hold a HierarchyListItem; after a tree edit EndEdit stores
                    // the node's Tag there, which is the ListItem passed in above.
                    if (hasData) _comboTree.SetValue((long)(int)((HierarchyListItem) _lnkValue.Tag).Value);
                    _comboTree.Focus();
                    break;
                case DataType.SimpleDate:
                    _maskTxtDateTime.Visible = true;
                    _hook.AssignControl(_maskTxtDateTime, EndEdit);
                    // Date and Time share one masked box and only the mask changes; acceptance
                    // then depends on ValidateText giving a DateTime.
                    _maskTxtDateTime.Mask = "00/00/0000";
                    if (hasData) _maskTxtDateTime.Text = _lnkValue.Text;
                    _maskTxtDateTime.SelectAll();
                    _maskTxtDateTime.Focus();
                    break;
                case DataType.SimpleTime:
                    _maskTxtDateTime.Visible = true;
                    _hook.AssignControl(_maskTxtDateTime, EndEdit);
                    _maskTxtDateTime.Mask = "00:00";
                    if (hasData) _maskTxtDateTime.Text = _lnkValue.Text;
                    _maskTxtDateTime.SelectAll();
                    _maskTxtDateTime.Focus();
                    break;
                case DataType.CalendarDate:
                    _datePicker.Visible = true;
                    _hook.AssignControl(_datePicker, EndEdit);
                    if (hasData) _datePicker.Text = _lnkValue.Text;
                    _datePicker.Focus();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Ends the edit.
        /// </summary>
        private void EndEdit()
        {
            // Raised on every close, whether accepted or not, and before the editor values are
            // read.
            if (ValueEdited != null) ValueEdited(this, EventArgs.Empty);
            if (_acceptChangedValue)
            {
                bool hasData;
                switch (VisualType)
                {
                    case DataType.SimpleString:
                        hasData = !string.IsNullOrEmpty(_txtValue.Text);
                        if (hasData)
                        {
                            _edited = true;
                            _lnkValue.Text = _txtValue.Text;
                            _lnkValue.Tag = _txtValue.Text;
                        }
                        break;
                    case DataType.SimpleNumeric:
                        // Only values above zero count as data; zero or a negative number, once
                        // accepted, brings the placeholder back.
                        hasData = _numValue.Value > new decimal(0);
                        if (hasData)
                        {
                            _edited = true;
                            _lnkValue.Text = _numValue.Value.ToString();
                            _lnkValue.Tag = _numValue.Value;
                        }
                        break;
                    case DataType.FlatListString:
                    case DataType.FlatListNumeric:
                        hasData = !string.IsNullOrEmpty(_comboValues.Text);
                        if (hasData)
                        {
                            _edited = true;
                            _lnkValue.Text = _comboValues.Text;
                            _lnkValue.Tag = _comboValues.SelectedItem;
                        }
                        break;
                    case DataType.TreeListString:
                    case DataType.TreeListNumeric:
                        hasData = _comboTree.Value != null;
                        if (hasData)
                        {
                            _edited = true;
                            _lnkValue.Text = _comboTree.Value.ToString();
                            // The Tag stored is the ListItem attached to the node when the tree
                            // was built, not the node.
                            _lnkValue.Tag = ((TreeNode)_comboTree.Value).Tag;
                        }
                        break;
                    case DataType.SimpleDate:
                    case DataType.SimpleTime:
                        hasData = _maskTxtDateTime.ValidateText() != null;
                        if (hasData)
                        {
                            _edited = true;
                            _lnkValue.Text = _maskTxtDateTime.Text;
                            _lnkValue.Tag = _maskTxtDateTime.Text;
                        }
                        break;
                    case DataType.CalendarDate:
                        hasData = DateTime.MinValue != _datePicker.SelectedDateTime;
                        if (hasData)
                        {
                            _edited = true;
                            _lnkValue.Text = _datePicker.Text;
                            _lnkValue.Tag = _datePicker.Text;
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                if (hasData)
                {
                    // Tag goes through the property, so it carries the value just stored on the
                    // link.
                    OnValueChanged(new EditableLinkEventArgs(new[] { Tag }));
                }
                else
                {
                    _lnkValue.Text = LocalizationRes.Value_DefaultValue;
                    _lnkValue.Tag = null;
                }
            }
            else
            {
                // A discarded edit empties every editor so that the next BeginEdit starts clean;
                // the link keeps its old text and Tag.
                _txtValue.Text = string.Empty;
                _comboValues.Text = string.Empty;
                _comboTree.Value = null;
                _numValue.Value = new decimal(0);
                _maskTxtDateTime.ResetText();
                _datePicker.Text = string.Empty;
            }
            _txtValue.Visible = false;
            _comboValues.Visible = false;
            _comboTree.Visible = false;
            _numValue.Visible = false;
            _maskTxtDateTime.Visible = false;
            _datePicker.Visible = false;

            _lnkValue.Visible = true;
            _lnkValue.Focus();
            _lnkValue.Select();
            // Cleared last, so the next edit starts as not accepted until a key, a value change or
            // a list with items sets it.
            _acceptChangedValue = false;
        }

        /// <summary>
        /// Gets a value indicating whether this instance can remove value.
        /// </summary>
        /// <value><c>true</c> if this instance can remove value; otherwise, <c>false</c>.</value>
        private bool CanRemoveValue
        {
            // Tree and DateTime editors never ask to be removed; for the rest, empty means blank
            // text, a zero number or text that does not parse.
            get
            {
                switch (VisualType)
                {
                    case DataType.SimpleString:
                        return string.IsNullOrEmpty(_txtValue.Text);
                    case DataType.SimpleNumeric:
                        return _numValue.Value == new decimal(0);
                    case DataType.FlatListString:
                    case DataType.FlatListNumeric:
                        return string.IsNullOrEmpty(_comboValues.Text);
                    case DataType.TreeListString:
                    case DataType.TreeListNumeric:
                        return false;
                    case DataType.SimpleDate:
                    case DataType.SimpleTime:
                        return _maskTxtDateTime.ValidateText() == null;
                    case DataType.CalendarDate:
                        return false;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:ValueChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="EditableLinkEventArgs"/> instance containing the event data.</param>
        protected virtual void OnValueChanged(EditableLinkEventArgs e)
        {
            if (ValueChanged != null) ValueChanged(this, e);
        }
    }
}
