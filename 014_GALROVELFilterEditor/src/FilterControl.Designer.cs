namespace GALROVEL.FilterEditor
{
    partial class FilterControl
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._pnlNodeHolder = new System.Windows.Forms.Panel();
            this._txtResultConditions = new System.Windows.Forms.RichTextBox();
            this._cms = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._tsmiBuildConditions = new System.Windows.Forms.ToolStripMenuItem();
            this._tsmiBuildSqlConditions = new System.Windows.Forms.ToolStripMenuItem();
            this._tss0 = new System.Windows.Forms.ToolStripSeparator();
            this._tsmiCopy = new System.Windows.Forms.ToolStripMenuItem();
            this._flpTitle = new System.Windows.Forms.FlowLayoutPanel();
            this._lblHeader = new System.Windows.Forms.Label();
            this._gMain = new ComponentFactory.Krypton.Toolkit.KryptonGroup();
            this._pnlNodeHolder.SuspendLayout();
            this._cms.SuspendLayout();
            this._flpTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gMain.Panel)).BeginInit();
            this._gMain.Panel.SuspendLayout();
            this._gMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // _pnlNodeHolder
            // 
            this._pnlNodeHolder.AutoScroll = true;
            this._pnlNodeHolder.BackColor = System.Drawing.Color.White;
            this._pnlNodeHolder.Controls.Add(this._flpTitle);
            this._pnlNodeHolder.Controls.Add(this._txtResultConditions);
            this._pnlNodeHolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this._pnlNodeHolder.Location = new System.Drawing.Point(0, 0);
            this._pnlNodeHolder.Name = "_pnlNodeHolder";
            this._pnlNodeHolder.Size = new System.Drawing.Size(348, 198);
            this._pnlNodeHolder.TabIndex = 0;
            // 
            // _txtResultConditions
            // 
            this._txtResultConditions.BackColor = System.Drawing.SystemColors.ControlLight;
            this._txtResultConditions.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._txtResultConditions.ContextMenuStrip = this._cms;
            this._txtResultConditions.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._txtResultConditions.Location = new System.Drawing.Point(0, 108);
            this._txtResultConditions.Name = "_txtResultConditions";
            this._txtResultConditions.ReadOnly = true;
            this._txtResultConditions.Size = new System.Drawing.Size(348, 90);
            this._txtResultConditions.TabIndex = 0;
            this._txtResultConditions.TabStop = false;
            this._txtResultConditions.Text = "";
            // 
            // _cms
            // 
            this._cms.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this._cms.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsmiBuildConditions,
            this._tsmiBuildSqlConditions,
            this._tss0,
            this._tsmiCopy});
            this._cms.Name = "_cms";
            this._cms.Size = new System.Drawing.Size(205, 76);
            // 
            // _tsmiBuildConditions
            // 
            this._tsmiBuildConditions.Name = "_tsmiBuildConditions";
            this._tsmiBuildConditions.Size = new System.Drawing.Size(204, 22);
            this._tsmiBuildConditions.Text = "Build Conditions (Simple)";
            this._tsmiBuildConditions.Click += new System.EventHandler(this._tsmiBuildConditions_Click);
            // 
            // _tsmiBuildSqlConditions
            // 
            this._tsmiBuildSqlConditions.Name = "_tsmiBuildSqlConditions";
            this._tsmiBuildSqlConditions.Size = new System.Drawing.Size(204, 22);
            this._tsmiBuildSqlConditions.Text = "Build Conditions (Sql)";
            this._tsmiBuildSqlConditions.Click += new System.EventHandler(this._tsmiBuildSqlConditions_Click);
            // 
            // _tss0
            // 
            this._tss0.Name = "_tss0";
            this._tss0.Size = new System.Drawing.Size(201, 6);
            // 
            // _tsmiCopy
            // 
            this._tsmiCopy.Name = "_tsmiCopy";
            this._tsmiCopy.Size = new System.Drawing.Size(204, 22);
            this._tsmiCopy.Text = "Copy";
            this._tsmiCopy.Click += new System.EventHandler(this._tsmiCopy_Click);
            // 
            // _flpTitle
            // 
            this._flpTitle.BackColor = System.Drawing.SystemColors.HotTrack;
            this._flpTitle.Controls.Add(this._lblHeader);
            this._flpTitle.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._flpTitle.Location = new System.Drawing.Point(0, 88);
            this._flpTitle.Name = "_flpTitle";
            this._flpTitle.Size = new System.Drawing.Size(348, 20);
            this._flpTitle.TabIndex = 0;
            // 
            // _lblHeader
            // 
            this._lblHeader.AutoSize = true;
            this._lblHeader.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this._lblHeader.ForeColor = System.Drawing.SystemColors.Window;
            this._lblHeader.Location = new System.Drawing.Point(3, 3);
            this._lblHeader.Margin = new System.Windows.Forms.Padding(3);
            this._lblHeader.Name = "_lblHeader";
            this._lblHeader.Size = new System.Drawing.Size(114, 13);
            this._lblHeader.TabIndex = 0;
            this._lblHeader.Text = "Preview Conditions";
            // 
            // _gMain
            // 
            this._gMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gMain.Location = new System.Drawing.Point(0, 0);
            this._gMain.Name = "_gMain";
            this._gMain.Panel.Controls.Add(this._pnlNodeHolder);
            this._gMain.Size = new System.Drawing.Size(350, 200);
            this._gMain.TabIndex = 0;
            // 
            // FilterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this._gMain);
            this.Font = new System.Drawing.Font("Tahoma", 8F);
            this.Name = "FilterControl";
            this.Size = new System.Drawing.Size(350, 200);
            this.Load += new System.EventHandler(this.FilterControl_Load);
            this._pnlNodeHolder.ResumeLayout(false);
            this._cms.ResumeLayout(false);
            this._flpTitle.ResumeLayout(false);
            this._flpTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gMain.Panel)).EndInit();
            this._gMain.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._gMain)).EndInit();
            this._gMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel _pnlNodeHolder;
        private System.Windows.Forms.RichTextBox _txtResultConditions;
        private System.Windows.Forms.FlowLayoutPanel _flpTitle;
        private System.Windows.Forms.Label _lblHeader;
        private System.Windows.Forms.ContextMenuStrip _cms;
        private System.Windows.Forms.ToolStripMenuItem _tsmiBuildConditions;
        private System.Windows.Forms.ToolStripMenuItem _tsmiBuildSqlConditions;
        private System.Windows.Forms.ToolStripSeparator _tss0;
        private System.Windows.Forms.ToolStripMenuItem _tsmiCopy;
        private ComponentFactory.Krypton.Toolkit.KryptonGroup _gMain;
    }
}
