/*
 * A modal editor for a file-system job. It loads every Job for the parent-job list and fills its
 * controls from the job and from request options the caller passes in. It enables only the
 * controls that apply to the given job type. OK validates the name and parent job, then writes
 * just the job's own fields. The request options (run now, existence action, metadata level and
 * rows, new path, hierarchy, all together) stay in the controls for the caller to read through the
 * properties after OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BackupSolutionSharedLib;
using QueryManagerCacheAndNotification;

namespace HSMControlApplication
{
    /// <summary>
    /// Edits a file-system job before it is saved: its name, the job it belongs to, its priority
    /// and completion settings, and the choices of its kind of request (existence action, metadata
    /// and level for copies, the new path for renames). OK writes the job's fields; the caller
    /// reads the other choices from the properties.
    /// </summary>
    public class FileSystemJobForm : Form
    {
        private readonly FileSystemJob _fileSystemJob;
        private readonly TextBox nameTextBox = new TextBox();
        /// <summary>
        /// Items are Job entities, and the list shows their JobName.
        /// </summary>
        private readonly ComboBox jobComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "JobName" };
        /// <summary>
        /// The full int range lets any stored PriorityInJob be shown without NumericUpDown
        /// rejecting it.
        /// </summary>
        private readonly NumericUpDown priorityNumericUpDown = new NumericUpDown { Minimum = int.MinValue, Maximum = int.MaxValue };
        /// <summary>
        /// The minimum is left at its default of 0, so negative retry counts are clamped in the
        /// constructor.
        /// </summary>
        private readonly NumericUpDown retryNumericUpDown = new NumericUpDown { Maximum = int.MaxValue };
        private readonly CheckBox completableCheckBox = new CheckBox { Text = "Completable", AutoSize = true };
        private readonly CheckBox deleteOnCompleteCheckBox = new CheckBox { Text = "Delete on complete", AutoSize = true };
        private readonly CheckBox runNowCheckBox = new CheckBox { Text = "Run now", AutoSize = true };
        private readonly CheckBox innerHierarchyCheckBox = new CheckBox { Text = "Fill with inner hierarchy", AutoSize = true };
        private readonly CheckBox allTogetherCheckBox = new CheckBox { Text = "All together", AutoSize = true, Checked = true };
        private readonly ComboBox existanceComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        /// <summary>
        /// The minimum of -1 admits the -1 level the caller may pass, while lower values are
        /// clamped to it.
        /// </summary>
        private readonly NumericUpDown metaDataLevelNumericUpDown = new NumericUpDown { Minimum = -1, Maximum = int.MaxValue };
        private readonly TextBox newPathTextBox = new TextBox();
        /// <summary>
        /// AllowUserToAddRows keeps an empty new row at the bottom, which the
        /// FileSystemRequestCopyMetaDatas getter skips.
        /// </summary>
        private readonly DataGridView metaDataGridView = new DataGridView { Height = 90, AllowUserToAddRows = true };
        private readonly Button okButton = new Button { Text = "OK" };
        /// <summary>
        /// Cancel closes through its DialogResult; OK has none and closes only when okButton_Click
        /// sets one.
        /// </summary>
        private readonly Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public FileSystemJobForm(FileSystemJob fileSystemJob, ObjectContextProvider objectContextProvider, JobTypes jobType, FileSystemRequestCopyMetaData[] metaDatas, ExistanceActionEnum existanceAction, int metaDataLevel)
        {
            _fileSystemJob = fileSystemJob;
            Text = "File system job: " + jobType;
            // One query loads all jobs for the list.
            var jobs = StateLessQueryManager.Create(objectContextProvider).GetIQueryable<Job>().ToList();
            jobComboBox.Items.AddRange(jobs.ToArray());
            // When no loaded job has the job's JobId, as with a new job, the first job is
            // preselected. An empty list leaves nothing selected, and OK then refuses.
            jobComboBox.SelectedItem = jobs.FirstOrDefault(o => o.JobId == fileSystemJob.JobId) ?? jobs.FirstOrDefault();
            nameTextBox.Text = fileSystemJob.FileSystemJobName;
            priorityNumericUpDown.Value = fileSystemJob.PriorityInJob;
            // Negative values are shown as 0 to fit the box's minimum.
            retryNumericUpDown.Value = Math.Max(0, fileSystemJob.RetryOnFail);
            completableCheckBox.Checked = fileSystemJob.Completable;
            deleteOnCompleteCheckBox.Checked = fileSystemJob.DeleteOnComplete;
            existanceComboBox.Items.AddRange(Enum.GetValues(typeof(ExistanceActionEnum)).Cast<object>().ToArray());
            // SelectedItem matches the boxed enum against the boxed values added above by Equals,
            // so the passed action becomes the selection.
            existanceComboBox.SelectedItem = existanceAction;
            // A level below -1 would be rejected by the box, so it is raised to -1.
            metaDataLevelNumericUpDown.Value = Math.Max(-1, metaDataLevel);
            // Only an existing rename request prefills the new path; any other request, or none,
            // leaves it empty.
            var rename = fileSystemJob.FileSystemRequest == null ? null : fileSystemJob.FileSystemRequest.Item as FileSystemRequestRename;
            newPathTextBox.Text = rename != null ? rename.NewName : "";
            metaDataGridView.Columns.Add("MetaDataName", "Metadata");
            metaDataGridView.Columns.Add("MetaDataValue", "Value");
            foreach (var metaData in metaDatas ?? new FileSystemRequestCopyMetaData[0])
                metaDataGridView.Rows.Add(metaData.MetaDataName, metaData.MetaDataValue);

            // Each kind of job shows the choices its request takes.
            var copying = jobType == JobTypes.Copy || jobType == JobTypes.Synchronize || jobType == JobTypes.Syncing;
            // Existence action, metadata rows and hierarchy filling apply only to Copy. The
            // metadata level applies to every copying type: Copy, Synchronize and Syncing.
            existanceComboBox.Enabled = jobType == JobTypes.Copy;
            metaDataLevelNumericUpDown.Enabled = copying;
            metaDataGridView.Enabled = jobType == JobTypes.Copy;
            innerHierarchyCheckBox.Enabled = jobType == JobTypes.Copy;
            // The new path is only editable for Rename and ItemRename.
            newPathTextBox.Enabled = jobType == JobTypes.Rename || jobType == JobTypes.ItemRename;

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddRow(table, "Name", nameTextBox);
            AddRow(table, "Job", jobComboBox);
            AddRow(table, "Priority", priorityNumericUpDown);
            AddRow(table, "Retry on fail", retryNumericUpDown);
            // An empty label keeps each check box in the second column, so the table's two-column
            // order stays aligned.
            AddRow(table, "", completableCheckBox);
            AddRow(table, "", deleteOnCompleteCheckBox);
            AddRow(table, "", runNowCheckBox);
            AddRow(table, "", allTogetherCheckBox);
            AddRow(table, "", innerHierarchyCheckBox);
            AddRow(table, "If exists", existanceComboBox);
            AddRow(table, "Metadata level", metaDataLevelNumericUpDown);
            AddRow(table, "New path", newPathTextBox);
            AddRow(table, "Metadata", metaDataGridView);
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, Height = 34 };
            buttons.Controls.Add(cancelButton);
            // Added after Cancel in the right-to-left flow, OK sits to Cancel's left.
            buttons.Controls.Add(okButton);
            okButton.Click += okButton_Click;
            Controls.Add(table);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(420, 520);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
        }

        /// <summary>
        /// Adds the label and then the control, filling one row of the two-column table in order.
        /// </summary>
        internal static void AddRow(TableLayoutPanel table, string label, Control control)
        {
            control.Dock = DockStyle.Fill;
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
        }

        public bool RunNow
        {
            get { return runNowCheckBox.Checked; }
            set { runNowCheckBox.Checked = value; }
        }

        public bool FillWithInnerHierarchy
        {
            get { return innerHierarchyCheckBox.Checked; }
            set { innerHierarchyCheckBox.Checked = value; }
        }

        public bool AllTogether
        {
            get { return allTogetherCheckBox.Checked; }
            set { allTogetherCheckBox.Checked = value; }
        }

        public ExistanceActionEnum ExistanceActionEnum
        {
            // The value is read back from the combo box's selected item.
            get { return (ExistanceActionEnum)existanceComboBox.SelectedItem; }
            set { existanceComboBox.SelectedItem = value; }
        }

        public int MetaDataLevel
        {
            // The box's range fits in int, so the cast is exact.
            get { return (int)metaDataLevelNumericUpDown.Value; }
            set { metaDataLevelNumericUpDown.Value = value; }
        }

        public string NewPath
        {
            get { return newPathTextBox.Text; }
            set { newPathTextBox.Text = value; }
        }

        /// <summary>The metadata rows that have a name.</summary>
        public FileSystemRequestCopyMetaData[] FileSystemRequestCopyMetaDatas
        {
            get
            {
                // Skips the grid's new row and rows without a name; a missing value becomes "".
                // Rows (a, 1), (, 2) and (b, empty) give [a=1, b=""].
                return metaDataGridView.Rows.Cast<DataGridViewRow>().Where(o => !o.IsNewRow && !string.IsNullOrEmpty(o.Cells[0].Value as string))
                    .Select(o => new FileSystemRequestCopyMetaData { MetaDataName = (string)o.Cells[0].Value, MetaDataValue = o.Cells[1].Value as string ?? "" }).ToArray();
            }
            set
            {
                // Existing rows are cleared first, so setting the property replaces the list; null
                // leaves the grid empty.
                metaDataGridView.Rows.Clear();
                foreach (var metaData in value ?? new FileSystemRequestCopyMetaData[0])
                    metaDataGridView.Rows.Add(metaData.MetaDataName, metaData.MetaDataValue);
            }
        }

        /// <summary>A job needs a name and a job to belong to; the form stays open without them.</summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            var job = jobComboBox.SelectedItem as Job;
            // A missing name or parent job shows a message and leaves the dialog open without
            // changing the job.
            if (string.IsNullOrEmpty(nameTextBox.Text) || job == null)
            {
                MessageBox.Show(this, "Name and job are required", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            _fileSystemJob.FileSystemJobName = nameTextBox.Text;
            _fileSystemJob.JobId = job.JobId;
            _fileSystemJob.PriorityInJob = (int)priorityNumericUpDown.Value;
            _fileSystemJob.RetryOnFail = (int)retryNumericUpDown.Value;
            _fileSystemJob.Completable = completableCheckBox.Checked;
            _fileSystemJob.DeleteOnComplete = deleteOnCompleteCheckBox.Checked;
            // The creation date is stamped only while it is still unset, so editing an existing
            // job keeps its original date.
            if (_fileSystemJob.JobCreationDate == default(DateTime))
                _fileSystemJob.JobCreationDate = DateTime.Now;
            // Closes the dialog; the caller then reads the request options through the properties.
            DialogResult = DialogResult.OK;
        }
    }
}
