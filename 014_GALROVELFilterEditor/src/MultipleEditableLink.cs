/*
 * Lets the user build a list of values as a row of EditableLink controls inside _flpValues, with a
 * ", " label between neighbours and bold "(" and ")" labels shown once there is more than one
 * link. Links are created by the add button, by assigning Values, or by Load when nothing was
 * assigned first. Each link's change is re-raised as one ValueChanged carrying the whole Values
 * array, while editing start and end pass through with the link as sender. When a link removes
 * itself, the ControlRemoved handler drops the separator it leaves behind.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ConditionInfo = GALROVEL.FilterEditor.Library.ConditionInfo;

namespace GALROVEL.FilterEditor
{
	public sealed class MultipleEditableLink : UserControl
	{
		private bool _autoAdd;
		private IList<ConditionInfo.ListItem> _items;

		private Label _lblStart;
		private Label _lblEnd;
		private ImageButton _imgbtnAdd;
		private FlowLayoutPanel _flp;
		private FlowLayoutPanel _flpValues;
		private ToolTip _toolTipAddToList;
		
		#region Events

		internal event EditableLinkValueChanged ValueChanged;
		internal event EventHandler ValueEditing;
		internal event EventHandler ValueEdited;

		private void InvokeValueChanged(EditableLinkEventArgs e) {
			EditableLinkValueChanged handler = ValueChanged;
			if (handler != null) handler(this, e);
		}
		#endregion

		private System.ComponentModel.IContainer components = null;

		public MultipleEditableLink() {
			InitializeComponent();
			this._autoAdd = true;
		}

		/// <summary>
		/// Links created later copy this flag in CreateNewValue, so existing and new links stay
		/// consistent.
		/// </summary>
		private bool _isReadOnly;
		public bool IsReadOnly {
			get { return _isReadOnly; }
			set {
				_isReadOnly = value;
				foreach (Control control in this._flpValues.Controls) {
					EditableLink link = control as EditableLink;
					if (link != null) link.IsReadOnly = value;
				}
			}
		}

		[System.ComponentModel.Browsable(false)]
		public object[] Values {
			get {
				object[] values = null;
				// Links and separators alternate, so links sit at even indexes: 3 links and 2
				// separators give cnt 5, Ceiling(2.5) = 3, and indexes 0, 2 and 4 are read.
				// Returns null when the panel is empty.
				if (this._flpValues.Controls.Count > 0) {
					int cnt = this._flpValues.Controls.Count;
					int valuesCount;
					if (cnt == 1) {
						valuesCount = 1;
					}
					else {
						valuesCount = (int)Math.Ceiling((float)cnt / 2);
					}
					values = new object[valuesCount];
					for (int i = 0; i < values.Length; i++) {
						values[i] = ((EditableLink)_flpValues.Controls[i * 2]).Tag;
					}
				}
				return values;
			}
			set {
				if (value == null) return;

				// Assigning values before Load stops Load from adding its own empty link.
				_autoAdd = false;
				this.SuspendLayout();
				this._flpValues.Controls.Clear();
				for (int i = 0; i < value.Length; i++) {
					CreateNewValue(value[i]);
				}
				this.ResumeLayout();
			}
		}

		[System.ComponentModel.Browsable(false)]
		public IList<ConditionInfo.ListItem> Items {
			set { this._items = value; }
		}

		private ConditionInfo.DataType _visualType;
		[System.ComponentModel.Browsable(false)]
		public ConditionInfo.DataType VisualType {
			get { return _visualType; }
			set { _visualType = value; }
		}

		#region Events Handlers

		private void _imgbtnAdd_Click(object sender, EventArgs e) {
			if (IsReadOnly) return;
			CreateNewValue(null);
		}

		private void CreateNewValue(object value) {
			// VisualType and Items are read only here, so changing them later leaves existing
			// links as they were.
			EditableLink newEditableLink = new EditableLink() { VisualType = VisualType, Items = _items };
			newEditableLink.ValueEditing += new EventHandler(EditableLinkValueEditing);
			newEditableLink.ValueEdited += new EventHandler(EditableLinkValueEdited);
			newEditableLink.IsReadOnly = IsReadOnly;
			if (value != null) {
				newEditableLink.Tag = value;
				newEditableLink.Text = value.ToString();
			}

			// Only links after the first get a leading separator and RemoveAfterEditingWhenEmpty,
			// so the first link is never removed for being empty.
			if (this._flpValues.Controls.Count == 0) {
				this._flpValues.Controls.Add(newEditableLink);
			}
			else {
				this._lblStart.Visible = true;
				this._lblEnd.Visible = true;
				newEditableLink.RemoveAfterEditingWhenEmpty = true;
				this._flpValues.Controls.Add(GetSeparator());
				this._flpValues.Controls.Add(newEditableLink);
			}
			newEditableLink.ValueChanged += new EditableLinkValueChanged(this.EditableLinkValueChanged);
		}

		private void EditableLinkValueEditing(object sender, EventArgs e) {
			if (ValueEditing != null) ValueEditing(sender, EventArgs.Empty);
		}

		private void EditableLinkValueEdited(object sender, EventArgs e) {
			if (ValueEdited != null) ValueEdited(sender, EventArgs.Empty);
		}

		private void EditableLinkValueChanged(object sender, EditableLinkEventArgs e) {
			if (Values != null) {
				InvokeValueChanged(new EditableLinkEventArgs(Values));
			}
		}

		private static Label GetSeparator() {
			return new Label() { Text = ", ", Padding = new Padding(0), Margin = new Padding(0), AutoSize = true };
		}

		private void _flpValues_ControlRemoved(object sender, ControlEventArgs e) {
			this.SuspendLayout();
			// Disposing a separator removes it from the panel, which raises ControlRemoved again;
			// detaching first keeps this cleanup from re-entering itself.
			_flpValues.ControlRemoved -= _flpValues_ControlRemoved;
			
			// A trailing separator means the last link was removed.
			if (_flpValues.Controls.Count > 0 && _flpValues.Controls[_flpValues.Controls.Count - 1] is Label) {
				_flpValues.Controls[_flpValues.Controls.Count - 1].Dispose();
			}
			else {
				// Otherwise a removed middle link leaves two separators side by side; the first
				// separator not followed by a link is disposed.
				int i = 1;
				for (; i < _flpValues.Controls.Count; i++) {
					if (_flpValues.Controls[i] is Label) {
						if (_flpValues.Controls[i + 1] is EditableLink) i++;
						else {
							_flpValues.Controls[i].Dispose();
							break;
						}
					}
				}
			}
			// With one link left, the brackets are hidden again.
			if (_flpValues.Controls.Count == 1) {
				this._lblStart.Visible = false;
				this._lblEnd.Visible = false;
			}
			_flpValues.ControlRemoved += new ControlEventHandler(_flpValues_ControlRemoved);
			this.ResumeLayout();
		}
		#endregion

		/// <summary>
		/// Tooltip text is set here rather than in the constructor, so callers must call Init for
		/// the add button to show it.
		/// </summary>
		public void Init() {
			this._toolTipAddToList.SetToolTip(this._imgbtnAdd, ConditionInfo.LocalizationRes.ToolTip_AddToList);
  		}

		private void MultipleEditableLink_Load(object sender, EventArgs e) {
			if (this._autoAdd) {
				CreateNewValue(null);
			}
		}

		#region Component Designer generated code

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this._lblStart = new System.Windows.Forms.Label();
			this._lblEnd = new System.Windows.Forms.Label();
			this._flp = new System.Windows.Forms.FlowLayoutPanel();
			this._flpValues = new System.Windows.Forms.FlowLayoutPanel();
			this._imgbtnAdd = new System.Windows.Forms.ImageButton();
			this._toolTipAddToList = new System.Windows.Forms.ToolTip(this.components);
			this._flp.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._imgbtnAdd)).BeginInit();
			this.SuspendLayout();
			// 
			// _lblStart
			// 
			this._lblStart.AutoSize = true;
			this._lblStart.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._lblStart.Location = new System.Drawing.Point(0, 4);
			this._lblStart.Margin = new System.Windows.Forms.Padding(0, 4, 0, 3);
			this._lblStart.Name = "_lblStart";
			this._lblStart.Size = new System.Drawing.Size(11, 13);
			this._lblStart.TabIndex = 0;
			this._lblStart.Text = "(";
			this._lblStart.Visible = false;
			// 
			// _lblEnd
			// 
			this._lblEnd.AutoSize = true;
			this._lblEnd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._lblEnd.Location = new System.Drawing.Point(11, 4);
			this._lblEnd.Margin = new System.Windows.Forms.Padding(0, 4, 0, 3);
			this._lblEnd.Name = "_lblEnd";
			this._lblEnd.Size = new System.Drawing.Size(11, 13);
			this._lblEnd.TabIndex = 1;
			this._lblEnd.Text = ")";
			this._lblEnd.Visible = false;
			// 
			// _flp
			// 
			this._flp.AutoSize = true;
			this._flp.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._flp.Controls.Add(this._lblStart);
			this._flp.Controls.Add(this._flpValues);
			this._flp.Controls.Add(this._lblEnd);
			this._flp.Controls.Add(this._imgbtnAdd);
			this._flp.Location = new System.Drawing.Point(0, 0);
			this._flp.Margin = new System.Windows.Forms.Padding(0);
			this._flp.Name = "_flp";
			this._flp.Size = new System.Drawing.Size(35, 20);
			this._flp.TabIndex = 5;
			// 
			// _flpValues
			// 
			this._flpValues.AutoSize = true;
			this._flpValues.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._flpValues.Location = new System.Drawing.Point(11, 0);
			this._flpValues.Margin = new System.Windows.Forms.Padding(0);
			this._flpValues.Name = "_flpValues";
			this._flpValues.Size = new System.Drawing.Size(0, 0);
			this._flpValues.TabIndex = 5;
			this._flpValues.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this._flpValues_ControlRemoved);
			// 
			// _imgbtnAdd
			// 
			this._imgbtnAdd.Cursor = System.Windows.Forms.Cursors.Hand;
			this._imgbtnAdd.DialogResult = System.Windows.Forms.DialogResult.None;
			this._imgbtnAdd.DownImage = null;
			this._imgbtnAdd.HoverImage = Images.AddConditionActive;
			this._imgbtnAdd.Location = new System.Drawing.Point(22, 4);
			this._imgbtnAdd.Margin = new System.Windows.Forms.Padding(0, 4, 0, 3);
			this._imgbtnAdd.Name = "_imgbtnAdd";
			this._imgbtnAdd.NormalImage = Images.AddConditionNormal;
			this._imgbtnAdd.Size = new System.Drawing.Size(13, 13);
			this._imgbtnAdd.TabIndex = 4;
			this._imgbtnAdd.TabStop = false;
			this._imgbtnAdd.Click += new System.EventHandler(this._imgbtnAdd_Click);
			// 
			// _toolTipAddToList
			// 
			this._toolTipAddToList.AutoPopDelay = 0;
			this._toolTipAddToList.InitialDelay = 500;
			this._toolTipAddToList.ReshowDelay = 0;
			// 
			// MultipleEditableLink
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this._flp);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "MultipleEditableLink";
			this.Size = new System.Drawing.Size(35, 20);
			this.Load += new System.EventHandler(this.MultipleEditableLink_Load);
			this._flp.ResumeLayout(false);
			this._flp.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._imgbtnAdd)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

  }
}
