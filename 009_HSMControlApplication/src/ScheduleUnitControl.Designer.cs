namespace HSMControlApplication
{
  partial class ScheduleUnitControl
  {
    private System.ComponentModel.IContainer components;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.jobIdLabel = new System.Windows.Forms.Label();
      this.kryptonButton2 = new System.Windows.Forms.Button();
      this.kryptonButton1 = new System.Windows.Forms.Button();
      this.jobIdTextBox = new System.Windows.Forms.TextBox();
      this.scheduleUnitCalendarIdComboBox = new System.Windows.Forms.ComboBox();
      this.scheduleUnitBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this.scheduleUnitCalendarBindingSource1 = new System.Windows.Forms.BindingSource(this.components);
      this.scheduleUnitEndTextBox = new System.Windows.Forms.TextBox();
      this.scheduleUnitStartTextBox = new System.Windows.Forms.TextBox();
      this.scheduleUnitTypeIdComboBox = new System.Windows.Forms.ComboBox();
      this.scheduleUnitTypeBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.treeView1 = new System.Windows.Forms.TreeView();
      this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
      this.periodCounterTextBox = new System.Windows.Forms.TextBox();
      System.Windows.Forms.Label scheduleUnitCalendarIdLabel = new System.Windows.Forms.Label();
      System.Windows.Forms.Label scheduleUnitEndLabel = new System.Windows.Forms.Label();
      System.Windows.Forms.Label scheduleUnitStartLabel = new System.Windows.Forms.Label();
      System.Windows.Forms.Label scheduleUnitTypeIdLabel = new System.Windows.Forms.Label();
      System.Windows.Forms.Label periodCounterLabel = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize) (this.scheduleUnitBindingSource)).BeginInit();
      ((System.ComponentModel.ISupportInitialize) (this.scheduleUnitCalendarBindingSource1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize) (this.scheduleUnitTypeBindingSource)).BeginInit();
      this.tableLayoutPanel1.SuspendLayout();
      this.tableLayoutPanel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // scheduleUnitCalendarIdLabel
      // 
      scheduleUnitCalendarIdLabel.AutoSize = true;
      scheduleUnitCalendarIdLabel.Location = new System.Drawing.Point(3, 57);
      scheduleUnitCalendarIdLabel.Name = "scheduleUnitCalendarIdLabel";
      scheduleUnitCalendarIdLabel.Size = new System.Drawing.Size(125, 13);
      scheduleUnitCalendarIdLabel.TabIndex = 12;
      scheduleUnitCalendarIdLabel.Text = "Schedule Unit Calendar :";
      // 
      // scheduleUnitEndLabel
      // 
      scheduleUnitEndLabel.AutoSize = true;
      scheduleUnitEndLabel.Location = new System.Drawing.Point(3, 110);
      scheduleUnitEndLabel.Name = "scheduleUnitEndLabel";
      scheduleUnitEndLabel.Size = new System.Drawing.Size(99, 13);
      scheduleUnitEndLabel.TabIndex = 14;
      scheduleUnitEndLabel.Text = "Schedule Unit End:";
      // 
      // scheduleUnitStartLabel
      // 
      scheduleUnitStartLabel.AutoSize = true;
      scheduleUnitStartLabel.Location = new System.Drawing.Point(3, 84);
      scheduleUnitStartLabel.Name = "scheduleUnitStartLabel";
      scheduleUnitStartLabel.Size = new System.Drawing.Size(102, 13);
      scheduleUnitStartLabel.TabIndex = 16;
      scheduleUnitStartLabel.Text = "Schedule Unit Start:";
      // 
      // scheduleUnitTypeIdLabel
      // 
      scheduleUnitTypeIdLabel.AutoSize = true;
      scheduleUnitTypeIdLabel.Location = new System.Drawing.Point(3, 136);
      scheduleUnitTypeIdLabel.Name = "scheduleUnitTypeIdLabel";
      scheduleUnitTypeIdLabel.Size = new System.Drawing.Size(107, 13);
      scheduleUnitTypeIdLabel.TabIndex = 18;
      scheduleUnitTypeIdLabel.Text = "Schedule Unit Type :";
      // 
      // periodCounterLabel
      // 
      periodCounterLabel.AutoSize = true;
      periodCounterLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      periodCounterLabel.Location = new System.Drawing.Point(3, 163);
      periodCounterLabel.Name = "periodCounterLabel";
      periodCounterLabel.Size = new System.Drawing.Size(125, 26);
      periodCounterLabel.TabIndex = 21;
      periodCounterLabel.Text = "Period Counter:";
      periodCounterLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // jobIdLabel
      // 
      this.jobIdLabel.AutoSize = true;
      this.jobIdLabel.Location = new System.Drawing.Point(3, 31);
      this.jobIdLabel.Name = "jobIdLabel";
      this.jobIdLabel.Size = new System.Drawing.Size(58, 13);
      this.jobIdLabel.TabIndex = 10;
      this.jobIdLabel.Text = "Job Name:";
      // 
      // kryptonButton2
      // 
      this.kryptonButton2.Location = new System.Drawing.Point(134, 3);
      this.kryptonButton2.Name = "kryptonButton2";
      this.kryptonButton2.Size = new System.Drawing.Size(90, 25);
      this.kryptonButton2.TabIndex = 21;
      this.kryptonButton2.Text = "Del";
      this.kryptonButton2.Click += new System.EventHandler(this.kryptonButton2_Click);
      // 
      // kryptonButton1
      // 
      this.kryptonButton1.Location = new System.Drawing.Point(3, 3);
      this.kryptonButton1.Name = "kryptonButton1";
      this.kryptonButton1.Size = new System.Drawing.Size(90, 25);
      this.kryptonButton1.TabIndex = 20;
      this.kryptonButton1.Text = "Add";
      this.kryptonButton1.Click += new System.EventHandler(this.kryptonButton1_Click);
      // 
      // jobIdTextBox
      // 
      this.jobIdTextBox.Location = new System.Drawing.Point(134, 34);
      this.jobIdTextBox.Name = "jobIdTextBox";
      this.jobIdTextBox.Size = new System.Drawing.Size(121, 20);
      this.jobIdTextBox.TabIndex = 11;
      // 
      // scheduleUnitCalendarIdComboBox
      // 
      this.scheduleUnitCalendarIdComboBox.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.scheduleUnitBindingSource, "ScheduleUnitCalendarId", true));
      this.scheduleUnitCalendarIdComboBox.DataSource = this.scheduleUnitCalendarBindingSource1;
      this.scheduleUnitCalendarIdComboBox.DisplayMember = "CalendarName";
      this.scheduleUnitCalendarIdComboBox.FormattingEnabled = true;
      this.scheduleUnitCalendarIdComboBox.Location = new System.Drawing.Point(134, 60);
      this.scheduleUnitCalendarIdComboBox.Name = "scheduleUnitCalendarIdComboBox";
      this.scheduleUnitCalendarIdComboBox.Size = new System.Drawing.Size(121, 21);
      this.scheduleUnitCalendarIdComboBox.TabIndex = 13;
      this.scheduleUnitCalendarIdComboBox.ValueMember = "ScheduleUnitCalendarId";
      // 
      // scheduleUnitBindingSource
      // 
      this.scheduleUnitBindingSource.DataSource = typeof(ScheduleUnit);
      // 
      // scheduleUnitCalendarBindingSource1
      // 
      this.scheduleUnitCalendarBindingSource1.DataSource = typeof(ScheduleUnitCalendar);
      // 
      // scheduleUnitEndTextBox
      // 
      this.scheduleUnitEndTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.scheduleUnitBindingSource, "ScheduleUnitEnd", true));
      this.scheduleUnitEndTextBox.Location = new System.Drawing.Point(134, 113);
      this.scheduleUnitEndTextBox.Name = "scheduleUnitEndTextBox";
      this.scheduleUnitEndTextBox.Size = new System.Drawing.Size(121, 20);
      this.scheduleUnitEndTextBox.TabIndex = 15;
      // 
      // scheduleUnitStartTextBox
      // 
      this.scheduleUnitStartTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.scheduleUnitBindingSource, "ScheduleUnitStart", true));
      this.scheduleUnitStartTextBox.Location = new System.Drawing.Point(134, 87);
      this.scheduleUnitStartTextBox.Name = "scheduleUnitStartTextBox";
      this.scheduleUnitStartTextBox.Size = new System.Drawing.Size(121, 20);
      this.scheduleUnitStartTextBox.TabIndex = 17;
      // 
      // scheduleUnitTypeIdComboBox
      // 
      this.scheduleUnitTypeIdComboBox.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.scheduleUnitBindingSource, "ScheduleUnitTypeId", true));
      this.scheduleUnitTypeIdComboBox.DataSource = this.scheduleUnitTypeBindingSource;
      this.scheduleUnitTypeIdComboBox.DisplayMember = "ScheduleUnitTypeName";
      this.scheduleUnitTypeIdComboBox.FormattingEnabled = true;
      this.scheduleUnitTypeIdComboBox.Location = new System.Drawing.Point(134, 139);
      this.scheduleUnitTypeIdComboBox.Name = "scheduleUnitTypeIdComboBox";
      this.scheduleUnitTypeIdComboBox.Size = new System.Drawing.Size(121, 21);
      this.scheduleUnitTypeIdComboBox.TabIndex = 19;
      this.scheduleUnitTypeIdComboBox.ValueMember = "ScheduleUnitTypeId";
      // 
      // scheduleUnitTypeBindingSource
      // 
      this.scheduleUnitTypeBindingSource.DataSource = typeof(ScheduleUnitType);
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.AutoSize = true;
      this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableLayoutPanel1.ColumnCount = 2;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Controls.Add(this.treeView1, 1, 0);
      this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
      this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 1;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel1.Size = new System.Drawing.Size(548, 374);
      this.tableLayoutPanel1.TabIndex = 1;
      // 
      // treeView1
      // 
      this.treeView1.AllowDrop = true;
      this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.treeView1.Location = new System.Drawing.Point(267, 3);
      this.treeView1.Name = "treeView1";
      this.treeView1.Size = new System.Drawing.Size(278, 368);
      this.treeView1.TabIndex = 0;
      this.treeView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView1_ItemDrag);
      this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
      this.treeView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView1_DragDrop);
      this.treeView1.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView1_DragEnter);
      this.treeView1.DragOver += new System.Windows.Forms.DragEventHandler(this.treeView1_DragOver);
      // 
      // tableLayoutPanel2
      // 
      this.tableLayoutPanel2.AutoScroll = true;
      this.tableLayoutPanel2.AutoSize = true;
      this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableLayoutPanel2.ColumnCount = 2;
      this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanel2.Controls.Add(periodCounterLabel, 0, 7);
      this.tableLayoutPanel2.Controls.Add(this.periodCounterTextBox, 1, 7);
      this.tableLayoutPanel2.Controls.Add(this.scheduleUnitTypeIdComboBox, 1, 5);
      this.tableLayoutPanel2.Controls.Add(scheduleUnitTypeIdLabel, 0, 5);
      this.tableLayoutPanel2.Controls.Add(this.scheduleUnitCalendarIdComboBox, 1, 2);
      this.tableLayoutPanel2.Controls.Add(scheduleUnitCalendarIdLabel, 0, 2);
      this.tableLayoutPanel2.Controls.Add(this.jobIdTextBox, 1, 1);
      this.tableLayoutPanel2.Controls.Add(this.jobIdLabel, 0, 1);
      this.tableLayoutPanel2.Controls.Add(this.kryptonButton2, 1, 0);
      this.tableLayoutPanel2.Controls.Add(this.kryptonButton1, 0, 0);
      this.tableLayoutPanel2.Controls.Add(scheduleUnitEndLabel, 0, 4);
      this.tableLayoutPanel2.Controls.Add(scheduleUnitStartLabel, 0, 3);
      this.tableLayoutPanel2.Controls.Add(this.scheduleUnitEndTextBox, 1, 4);
      this.tableLayoutPanel2.Controls.Add(this.scheduleUnitStartTextBox, 1, 3);
      this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
      this.tableLayoutPanel2.Name = "tableLayoutPanel2";
      this.tableLayoutPanel2.RowCount = 8;
      this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel2.Size = new System.Drawing.Size(258, 189);
      this.tableLayoutPanel2.TabIndex = 0;
      // 
      // periodCounterTextBox
      // 
      this.periodCounterTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.scheduleUnitBindingSource, "PeriodCounter", true));
      this.periodCounterTextBox.Location = new System.Drawing.Point(134, 166);
      this.periodCounterTextBox.Name = "periodCounterTextBox";
      this.periodCounterTextBox.Size = new System.Drawing.Size(121, 20);
      this.periodCounterTextBox.TabIndex = 22;
      // 
      // ScheduleUnitControl
      // 
      this.AllowDrop = true;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.Controls.Add(this.tableLayoutPanel1);
      this.Name = "ScheduleUnitControl";
      this.Size = new System.Drawing.Size(554, 380);
      ((System.ComponentModel.ISupportInitialize) (this.scheduleUnitBindingSource)).EndInit();
      ((System.ComponentModel.ISupportInitialize) (this.scheduleUnitCalendarBindingSource1)).EndInit();
      ((System.ComponentModel.ISupportInitialize) (this.scheduleUnitTypeBindingSource)).EndInit();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.tableLayoutPanel2.ResumeLayout(false);
      this.tableLayoutPanel2.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.TextBox jobIdTextBox;
    private System.Windows.Forms.ComboBox scheduleUnitCalendarIdComboBox;
    private System.Windows.Forms.TextBox scheduleUnitEndTextBox;
    private System.Windows.Forms.TextBox scheduleUnitStartTextBox;
    private System.Windows.Forms.ComboBox scheduleUnitTypeIdComboBox;
    private System.Windows.Forms.Button kryptonButton1;
    private System.Windows.Forms.Button kryptonButton2;
    private System.Windows.Forms.BindingSource scheduleUnitCalendarBindingSource1;
    private System.Windows.Forms.BindingSource scheduleUnitTypeBindingSource;
    private System.Windows.Forms.BindingSource scheduleUnitBindingSource;
    private System.Windows.Forms.Label jobIdLabel;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.TreeView treeView1;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    private System.Windows.Forms.TextBox periodCounterTextBox;
  }
}
