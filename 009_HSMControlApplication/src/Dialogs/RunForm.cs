/*
 * Collects a start time, an optional latest start time and a prompt expiration text, through three
 * properties that the caller may set before the form is shown and reads after it closes. OK and
 * Cancel close the form only through their DialogResult, with no checks, so the expiration text
 * comes back exactly as typed and is not parsed here. The rows are laid out with
 * FileSystemJobForm.AddRow.
 */
using System;
using System.Windows.Forms;

namespace HSMControlApplication
{
    /// <summary>
    /// When a run request starts (ScheduledIn, now by default), when it may start at the latest
    /// (ScheduleOut, none unless checked) and how long its prompts wait for an answer.
    /// </summary>
    public class RunForm : Form
    {
        private readonly DateTimePicker scheduledInPicker = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd HH:mm:ss" };
        /// <summary>
        /// Starts unchecked, so ScheduleOut reads null until the user ticks the box or a caller
        /// sets a value.
        /// </summary>
        private readonly DateTimePicker scheduleOutPicker = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd HH:mm:ss", ShowCheckBox = true, Checked = false };
        private readonly TextBox promptExpirationTextBox = new TextBox();
        private readonly Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
        private readonly Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public RunForm()
        {
            Text = "Run";
            // the picker keeps whole seconds, as the callers' default "now" does
            scheduledInPicker.Value = DateTime.Parse(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            FileSystemJobForm.AddRow(table, "Scheduled in", scheduledInPicker);
            FileSystemJobForm.AddRow(table, "Schedule out", scheduleOutPicker);
            FileSystemJobForm.AddRow(table, "Prompt expiration (d.hh:mm:ss)", promptExpirationTextBox);
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, Height = 34 };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            Controls.Add(table);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(420, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
        }

        public DateTime ScheduledIn
        {
            get { return scheduledInPicker.Value; }
            set { scheduledInPicker.Value = value; }
        }

        public DateTime? ScheduleOut
        {
            get { return scheduleOutPicker.Checked ? scheduleOutPicker.Value : (DateTime?)null; }
            // Null unchecks the box and leaves the picker's date as it was; a value checks the box
            // and shows that date.
            set
            {
                scheduleOutPicker.Checked = value.HasValue;
                if (value.HasValue)
                    scheduleOutPicker.Value = value.Value;
            }
        }

        /// <summary>A time span as TimeSpan.Parse reads it, or null when left empty.</summary>
        public string PromptExpirationTimeSpan
        {
            // Only an empty box gives null; any other text, even spaces only, is returned as
            // typed.
            get { return string.IsNullOrEmpty(promptExpirationTextBox.Text) ? null : promptExpirationTextBox.Text; }
            set { promptExpirationTextBox.Text = value; }
        }
    }
}
