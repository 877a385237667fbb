namespace GALROVEL.FilterEditor
{
    using Library.ConditionInfo;
    using Library.DropDownPanelLibrary;

    partial class EditableLink
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._lnkValue = new System.Windows.Forms.LinkLabel();
            this._txtValue = new System.Windows.Forms.TextBox();
            this._numValue = new System.Windows.Forms.NumericUpDown();
            this._comboValues = new System.Windows.Forms.ComboBox();
            this._bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._maskTxtDateTime = new System.Windows.Forms.MaskedTextBox();
            this._datePicker = new GALROVEL.FilterEditor.DateTimePicker();
            this._comboTree = new GALROVEL.FilterEditor.Library.DropDownPanelLibrary.DropDownPanel();
            ((System.ComponentModel.ISupportInitialize)(this._numValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // _lnkValue
            // 
            this._lnkValue.ActiveLinkColor = System.Drawing.Color.DimGray;
            this._lnkValue.AutoSize = true;
            this._lnkValue.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this._lnkValue.LinkColor = System.Drawing.Color.DimGray;
            this._lnkValue.Location = new System.Drawing.Point(0, 3);
            this._lnkValue.Margin = new System.Windows.Forms.Padding(0, 4, 0, 3);
            this._lnkValue.Name = "_lnkValue";
            this._lnkValue.Size = new System.Drawing.Size(81, 13);
            this._lnkValue.TabIndex = 0;
            this._lnkValue.TabStop = true;
            this._lnkValue.Text = "<enter a value>";
            this._lnkValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._lnkValue.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ValueLinkClicked);
            //
            // _txtValue
            //
            this._txtValue.Location = new System.Drawing.Point(0, 0);
            this._txtValue.Margin = new System.Windows.Forms.Padding(0);
            this._txtValue.Name = "_txtValue";
            this._txtValue.Size = new System.Drawing.Size(110, 20);
            this._txtValue.TabIndex = 0;
            this._txtValue.Visible = false;
            this._txtValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ValueKeyDown);
            this._txtValue.Leave += new System.EventHandler(this.ValueLeave);
            //
            // _numValue
            //
            this._numValue.Location = new System.Drawing.Point(0, 0);
            this._numValue.Margin = new System.Windows.Forms.Padding(0);
            this._numValue.Name = "_numValue";
            this._numValue.Size = new System.Drawing.Size(110, 20);
            this._numValue.TabIndex = 0;
            this._numValue.ThousandsSeparator = true;
            this._numValue.Visible = false;
            this._numValue.ValueChanged += new System.EventHandler(this.NumericValueChanged);
            this._numValue.Leave += new System.EventHandler(this.ValueLeave);
            this._numValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ValueKeyDown);
            // 
            // _comboValues
            // 
            this._comboValues.DataSource = this._bindingSource;
            this._comboValues.DisplayMember = "Text";
            this._comboValues.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboValues.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this._comboValues.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._comboValues.FormattingEnabled = true;
            this._comboValues.Location = new System.Drawing.Point(0, 0);
            this._comboValues.Margin = new System.Windows.Forms.Padding(0);
            this._comboValues.Name = "_comboValues";
            this._comboValues.Size = new System.Drawing.Size(110, 21);
            this._comboValues.TabIndex = 0;
            this._comboValues.ValueMember = "Value";
            this._comboValues.Visible = false;
            this._comboValues.Leave += new System.EventHandler(this.ValueLeave);
            this._comboValues.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ValueKeyDown);
            // 
            // _bindingSource
            // 
            this._bindingSource.DataSource = typeof(Library.ConditionInfo.ListItem);
            //
            // _maskTxtDateTime
            //
            this._maskTxtDateTime.Location = new System.Drawing.Point(0, 0);
            this._maskTxtDateTime.Margin = new System.Windows.Forms.Padding(0);
            this._maskTxtDateTime.Name = "_maskTxtDateTime";
            this._maskTxtDateTime.Size = new System.Drawing.Size(110, 20);
            this._maskTxtDateTime.TabIndex = 1;
            this._maskTxtDateTime.ValidatingType = typeof(System.DateTime);
            this._maskTxtDateTime.Visible = false;
            this._maskTxtDateTime.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ValueKeyDown);
            this._maskTxtDateTime.Leave += new System.EventHandler(this.ValueLeave);
            // 
            // _datePicker
            // 
            this._datePicker.Location = new System.Drawing.Point(0, 0);
            this._datePicker.Name = "_datePicker";
            this._datePicker.Size = new System.Drawing.Size(150, 20);
            this._datePicker.TabIndex = 0;
            this._datePicker.Visible = false;
            this._datePicker.SelectedDateTimeChanged += new System.EventHandler(this.DatePickerSelectedDateTimeChanged);
            this._datePicker.Leave += new System.EventHandler(this.ValueLeave);
            this._datePicker.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ValueKeyDown);
            // 
            // _comboTree
            //
            this._comboTree.Location = new System.Drawing.Point(0, 0);
            this._comboTree.Margin = new System.Windows.Forms.Padding(0);
            this._comboTree.Name = "_comboTree";
            this._comboTree.Size = new System.Drawing.Size(110, 20);
            this._comboTree.TabIndex = 0;
            this._comboTree.Visible = false;
            this._comboTree.Leave += new System.EventHandler(this.ValueLeave);
            this._comboTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ValueKeyDown);
            // 
            // EditableLink
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this._lnkValue);
            this.Controls.Add(this._txtValue);
            this.Controls.Add(this._numValue);
            this.Controls.Add(this._comboValues);
            this.Controls.Add(this._comboTree);
            this.Controls.Add(this._maskTxtDateTime);
            this.Controls.Add(this._datePicker);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "EditableLink";
            this.Size = new System.Drawing.Size(153, 23);
            ((System.ComponentModel.ISupportInitialize)(this._numValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        
        #endregion

        private System.Windows.Forms.LinkLabel _lnkValue;
        private System.Windows.Forms.TextBox _txtValue;
        private System.Windows.Forms.NumericUpDown _numValue;
        private System.Windows.Forms.ComboBox _comboValues;
        private System.Windows.Forms.BindingSource _bindingSource;
        private System.Windows.Forms.MaskedTextBox _maskTxtDateTime;
        private GALROVEL.FilterEditor.DateTimePicker _datePicker;
        private GALROVEL.FilterEditor.Library.DropDownPanelLibrary.DropDownPanel _comboTree;
    }
}
