using System.Drawing;
using System.Windows.Forms;

namespace HSMControlApplication
{
    partial class ListContainer
    {
        private System.ComponentModel.IContainer components;
        private HeaderControl headerControl1;
        private TableLayoutPanel tableLayoutPanel1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel ItemsCountLabel;
        private ToolStripStatusLabel selectedCountLabel;
        private ToolStripStatusLabel selectedSizeLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.statusStrip1 = new StatusStrip();
            this.ItemsCountLabel = new ToolStripStatusLabel();
            this.selectedCountLabel = new ToolStripStatusLabel();
            this.selectedSizeLabel = new ToolStripStatusLabel();
            this.headerControl1 = new HeaderControl();
            this.tableLayoutPanel1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.headerControl1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.statusStrip1, 0, 2);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(493, 302);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
            this.ItemsCountLabel,
            this.selectedCountLabel,
            this.selectedSizeLabel});
            this.statusStrip1.Location = new Point(0, 280);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(493, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // ItemsCountLabel
            // 
            this.ItemsCountLabel.Name = "ItemsCountLabel";
            this.ItemsCountLabel.Size = new Size(0, 17);
            // 
            // selectedCountLabel
            // 
            this.selectedCountLabel.Name = "selectedCountLabel";
            this.selectedCountLabel.Size = new Size(0, 17);
            // 
            // selectedSizeLabel
            // 
            this.selectedSizeLabel.Name = "selectedSizeLabel";
            this.selectedSizeLabel.Size = new Size(0, 17);
            // 
            // headerControl1
            // 
            this.headerControl1.AutoSize = true;
            this.headerControl1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.headerControl1.Dock = DockStyle.Fill;
            this.headerControl1.Location = new Point(0, 0);
            this.headerControl1.Margin = new Padding(0);
            this.headerControl1.Name = "headerControl1";
            this.headerControl1.Size = new Size(493, 22);
            this.headerControl1.TabIndex = 1;
            // 
            // ListContainer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ListContainer";
            this.Size = new Size(493, 302);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
