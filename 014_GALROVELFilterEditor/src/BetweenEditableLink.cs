/*
 * Shows a two-value range editor: two EditableLink controls joined by a localized "and" label in
 * one auto-sizing FlowLayoutPanel. Each link keeps its value in Tag and its display string in
 * Text, and Values reads and writes both pairs together. Editing, edited and change events from
 * either link are re-raised by this control, and change notices go out only once a value is
 * present.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GALROVEL.FilterEditor.Library;
using ConditionInfo = GALROVEL.FilterEditor.Library.ConditionInfo;

namespace GALROVEL.FilterEditor
{
	public class BetweenEditableLink : UserControl
	{
		private FlowLayoutPanel _flp;
		private FlowLayoutPanel _flpValues;
		private Label _lblAnd;

		private EditableLink _value1;
		private EditableLink _value2;

		/// <summary>
		/// Copied to both links only in the Load handler, so a value set after the control has
		/// loaded does not reach them.
		/// </summary>
		private bool _isReadOnly;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent() {
			this._flp = new System.Windows.Forms.FlowLayoutPanel();
			this._flpValues = new System.Windows.Forms.FlowLayoutPanel();
			this._value1 = new EditableLink();
			this._lblAnd = new System.Windows.Forms.Label();
			this._value2 = new EditableLink();
			this._flp.SuspendLayout();
			this.SuspendLayout();
			// 
			// _flp
			// 
			this._flp.AutoSize = true;
			this._flp.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._flp.Controls.Add(this._flpValues);
			this._flp.Controls.Add(this._value1);
			this._flp.Controls.Add(this._lblAnd);
			this._flp.Controls.Add(this._value2);
			this._flp.Location = new System.Drawing.Point(0, 0);
			this._flp.Margin = new System.Windows.Forms.Padding(0);
			this._flp.Name = "_flp";
			this._flp.Size = new System.Drawing.Size(187, 19);
			this._flp.TabIndex = 6;
			// 
			// _flpValues
			// 
			this._flpValues.AutoSize = true;
			this._flpValues.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._flpValues.Location = new System.Drawing.Point(0, 0);
			this._flpValues.Margin = new System.Windows.Forms.Padding(0);
			this._flpValues.Name = "_flpValues";
			this._flpValues.Size = new System.Drawing.Size(0, 0);
			this._flpValues.TabIndex = 5;
			// 
			// _value1
			// 
			this._value1.AutoSize = true;
			this._value1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._value1.IsReadOnly = false;
			this._value1.Location = new System.Drawing.Point(0, 0);
			this._value1.Margin = new System.Windows.Forms.Padding(0);
			this._value1.Name = "_value1";
			this._value1.RemoveAfterEditingWhenEmpty = false;
			this._value1.Size = new System.Drawing.Size(81, 19);
			this._value1.TabIndex = 6;
			this._value1.VisualType = ConditionInfo.DataType.SimpleString;
			this._value1.ValueChanged += new EditableLinkValueChanged(this.EditableLinkValueChanged);
			// 
			// _lblAnd
			// 
			this._lblAnd.AutoSize = true;
			this._lblAnd.ForeColor = System.Drawing.Color.Green;
			this._lblAnd.Location = new System.Drawing.Point(81, 3);
			this._lblAnd.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this._lblAnd.Name = "_lblAnd";
			this._lblAnd.Size = new System.Drawing.Size(25, 13);
			this._lblAnd.TabIndex = 1;
			this._lblAnd.Text = "and";
			// 
			// _value2
			// 
			this._value2.AutoSize = true;
			this._value2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._value2.IsReadOnly = false;
			this._value2.Location = new System.Drawing.Point(106, 0);
			this._value2.Margin = new System.Windows.Forms.Padding(0);
			this._value2.Name = "_value2";
			this._value2.RemoveAfterEditingWhenEmpty = false;
			this._value2.Size = new System.Drawing.Size(81, 19);
			this._value2.TabIndex = 7;
			this._value2.VisualType = ConditionInfo.DataType.SimpleString;
			this._value2.ValueChanged += new EditableLinkValueChanged(this.EditableLinkValueChanged);
			// 
			// BetweenEditableLink
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this._flp);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "BetweenEditableLink";
			this.Size = new System.Drawing.Size(187, 19);
			this.Load += new System.EventHandler(this.BetweenEditableLink_Load);
			this._flp.ResumeLayout(false);
			this._flp.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		#endregion

		internal event EditableLinkValueChanged ValueChanged;
		public event EventHandler ValueEditing;
		public event EventHandler ValueEdited;

		private void InvokeValueChanged(EditableLinkEventArgs e) {
			EditableLinkValueChanged handler = ValueChanged;
			if (handler != null) handler(this, e);
		}

		private System.ComponentModel.IContainer components = null;

		public BetweenEditableLink() {
			// InitializeComponent must run first so that Init's localized text replaces the
			// designer's "and".
			InitializeComponent();
			Init();
			this._value1.ValueEditing += new EventHandler(EditableLinkValueEditing);
			this._value1.ValueEdited += new EventHandler(EditableLinkValueEdited);
			this._value2.ValueEditing += new EventHandler(EditableLinkValueEditing);
			this._value2.ValueEdited += new EventHandler(EditableLinkValueEdited);
		}

		/// <summary>
		/// Forwards with the inner link as sender, so handlers can tell which of the two links is
		/// being edited.
		/// </summary>
		private void EditableLinkValueEditing(object sender, EventArgs e) {
			if (ValueEditing != null) ValueEditing(sender, EventArgs.Empty);
		}

		private void EditableLinkValueEdited(object sender, EventArgs e) {
			if (ValueEdited != null) ValueEdited(sender, EventArgs.Empty);
		}

		private void BetweenEditableLink_Load(object sender, EventArgs e) {
			this._value1.IsReadOnly = IsReadOnly;
			this._value2.IsReadOnly = IsReadOnly;
		}

		public bool IsReadOnly {
			get { return _isReadOnly; }
			set { _isReadOnly = value; }
		}

		[System.ComponentModel.Browsable(false)]
		public object[] Values {
			get {
				object[] values = null;

				// Returns null while both texts are empty; once either link has text, both Tags
				// are returned, even if only one link has text.
				if (!string.IsNullOrEmpty(_value1.Text) || !string.IsNullOrEmpty(_value2.Text)) {
					values = new object[2];
					values[0] = _value1.Tag;
					values[1] = _value2.Tag;
				}

				return values;
			}
			set {
				// A null array leaves the links unchanged; otherwise the array needs at least two
				// elements, and ToString is called on each.
				if (value == null) return;


				_value1.Text = value[0].ToString();
				_value1.Tag = value[0];

				_value2.Text = value[1].ToString();
				_value2.Tag = value[1];
			}
		}

		[System.ComponentModel.Browsable(false)]
		public IList<ConditionInfo.ListItem> Items {
			set {
				this._value1.Items = value;
				this._value2.Items = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public ConditionInfo.DataType VisualType {
			set {
				this._value1.VisualType = value;
				this._value2.VisualType = value;
			}
		}

		private void Init() {
			this._lblAnd.Text = ConditionInfo.LocalizationRes.BetweenAnd;
		}

		private void EditableLinkValueChanged(object sender, EditableLinkEventArgs e) {
			// Re-raised with the combined pair instead of the single link's value, and suppressed
			// while both links are empty.
			if (Values != null) InvokeValueChanged(new EditableLinkEventArgs(this.Values));
		}
	}
}
