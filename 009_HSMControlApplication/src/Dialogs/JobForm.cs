using System;
using System.Windows.Forms;
using QueryManagerCacheAndNotification;

namespace HSMControlApplication
{
    /// <summary>
    /// Edits a job: its name and schedule units in the ScheduleUnitControl (bound to the job through the
    /// caller's query manager), its priority and whether it is active. OK writes the fields into the job;
    /// the caller saves it.
    /// </summary>
    public class JobForm : Form
    {
        private readonly Job _job;
        private ScheduleUnitControl scheduleUnitControl;
        private NumericUpDown priorityNumericUpDown;
        private CheckBox isActiveCheckBox;
        private Button okButton;
        private Button cancelButton;
        private ErrorProvider errorProvider;

        public JobForm(Job job, QueryManager queryManager)
        {
            _job = job;
            InitializeComponent();
            scheduleUnitControl.Init(job, queryManager);
            priorityNumericUpDown.Value = job.JobPriority;
            isActiveCheckBox.Checked = job.IsActive || job.EntityState == System.Data.Entity.EntityState.Detached;
        }

        private void InitializeComponent()
        {
            okButton = new Button();
            cancelButton = new Button();
            errorProvider = EntityFormLayout.ErrorProvider(this);
            var table = EntityFormLayout.Fields(this, "Job", okButton, cancelButton);
            ClientSize = new System.Drawing.Size(580, 480);
            scheduleUnitControl = new ScheduleUnitControl { Dock = DockStyle.Fill };
            table.Controls.Add(scheduleUnitControl);
            table.SetColumnSpan(scheduleUnitControl, 2);
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 390F));
            priorityNumericUpDown = EntityFormLayout.Row(table, "Priority", EntityFormLayout.Number(1000));
            isActiveCheckBox = EntityFormLayout.Row(table, "Active", new CheckBox());
            okButton.Click += okButton_Click;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // the name box belongs to the schedule control and is bound to JobName: its value is
            // written into the job before it is checked
            var nameBox = ScheduleUnitControlNameBox();
            foreach (Binding binding in nameBox.DataBindings)
                binding.WriteValue();
            if (!EntityFormLayout.Required(errorProvider, nameBox))
                return;
            _job.JobPriority = (int)priorityNumericUpDown.Value;
            _job.IsActive = isActiveCheckBox.Checked;
            DialogResult = DialogResult.OK;
        }

        private TextBox ScheduleUnitControlNameBox()
        {
            return (TextBox)scheduleUnitControl.Controls.Find("jobIdTextBox", true)[0];
        }
    }
}
