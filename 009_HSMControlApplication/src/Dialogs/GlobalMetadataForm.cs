/*
 * A grid editor over every FileSystemEntryMetaData row, with one query context kept for the form's
 * lifetime. Deleting a grid row marks a stored entity for deletion at once, and Add appends a
 * detached entity. Save attaches the detached entities and commits everything in one SaveChanges1
 * call. The context is disposed when the form closes, so any unsaved edits are lost.
 */
using System;
using System.ComponentModel;
using System.Data.Entity;
using System.Linq;
using System.Windows.Forms;
using QueryManagerCacheAndNotification;

namespace HSMControlApplication
{
    /// <summary>
    /// The metadata defined for all file entries (name, group, type, limits, list, default):
    /// rows are added by Add, changed and removed in the grid, and saved by Save.
    /// </summary>
    public class GlobalMetadataForm : Form
    {
        private readonly QueryManager _queryManager;
        private readonly BindingList<FileSystemEntryMetaData> _metaDatas;
        private readonly DataGridView metaDataGridView = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false };
        private readonly Button addButton = new Button { Text = "Add" };
        private readonly Button saveButton = new Button { Text = "Save" };

        public GlobalMetadataForm(ObjectContextProvider objectContextProvider)
        {
            Text = "Global metadata";
            // This context tracks the loaded entities; the deletes, adds and edits made in the
            // grid all go through it until Save.
            _queryManager = new QueryManager(objectContextProvider.GetObjectContext());
            // The list is a snapshot taken when the form opens; other rows saved afterwards do not
            // appear.
            _metaDatas = new BindingList<FileSystemEntryMetaData>(_queryManager.GetIQueryable<FileSystemEntryMetaData>().ToList());
            _metaDatas.AllowRemove = true;
            // Each DataPropertyName must match a property of FileSystemEntryMetaData for the
            // binding to show and write that column.
            foreach (var column in new[] { "MetaDataName", "MetadataGroup", "MetaDataType", "Min", "Max", "Regex", "List", "Default" })
                metaDataGridView.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = column, HeaderText = column });
            metaDataGridView.DataSource = _metaDatas;
            metaDataGridView.UserDeletingRow += (s, e) =>
            {
                var metaData = e.Row.DataBoundItem as FileSystemEntryMetaData;
                // A detached row was added with Add and never stored, so removing it from the grid
                // is enough. A tracked row is marked for deletion, which takes effect on Save.
                if (metaData != null && metaData.EntityState != System.Data.Entity.EntityState.Detached)
                    _queryManager.Delete(metaData);
            };
            saveButton.Click += saveButton_Click;
            // The new row starts with an empty name and stays detached until Save adds it to the
            // context.
            addButton.Click += (s, e) => _metaDatas.Add(new FileSystemEntryMetaData { MetaDataName = "" });
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, Height = 34 };
            buttons.Controls.Add(saveButton);
            buttons.Controls.Add(addButton);
            Controls.Add(metaDataGridView);
            Controls.Add(buttons);
            ClientSize = new System.Drawing.Size(640, 320);
            FormClosed += (s, e) => _queryManager.Dispose();
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            try
            {
                // EndEdit commits the cell being edited so its value is part of the save.
                metaDataGridView.EndEdit();
                // Only rows still detached, meaning those from Add, are handed to the context;
                // loaded rows are already tracked.
                foreach (var metaData in _metaDatas.Where(o => o.EntityState == System.Data.Entity.EntityState.Detached))
                    _queryManager.Add(metaData);
                _queryManager.SaveChanges1();
            }
            catch (Exception exception)
            {
                // A failed save is handed to the shared exception handler with a summary, and the
                // form stays open.
                ExceptionHelper.ExceptionSpecialHandler(exception, "save failed");
            }
        }
    }
}
