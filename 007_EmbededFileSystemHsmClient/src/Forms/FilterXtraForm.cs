/*
 * Lets the user build a filter over T and apply it to a query: the constructor offers T's
 * properties as conditions, the search control closing the dialog with OK signals that a filter is
 * ready, and GetFilteredQueriable then applies it to SourceControl.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SearchLib;

namespace EmbededFileSystemHsmClient
{
    /// <summary>
    /// Builds a filter over the public properties of T with the filter editor; Search accepts it
    /// and GetFilteredQueriable applies it to SourceControl.
    /// </summary>
    public class FilterXtraForm<T> : XtraForm
    {
        private readonly SearchControl _searchControl = new SearchControl { Dock = DockStyle.Fill };

        public FilterXtraForm()
        {
            Text = "Search";
            Width = 520;
            Height = 360;
            // Only properties typed exactly string or DateTime become conditions, so a DateTime?
            // or numeric property cannot be filtered on.
            _searchControl.FilterConditionInfos = typeof(T).GetProperties()
                .Where(o => o.PropertyType == typeof(string) || o.PropertyType == typeof(DateTime))
                .Select(o => new FilterConditionInfo { Name = o.Name, Text = o.Name, Type = o.PropertyType }).ToList();
            _searchControl.FilterPrepaired += (s, e) =>
            {
                DialogResult = DialogResult.OK;
                Close();
            };
            Controls.Add(_searchControl);
        }

        public IQueryable<T> SourceControl { get; set; }

        public IQueryable<T> GetFilteredQueriable()
        {
            var filter = (Expression<Func<T, bool>>)_searchControl.GetFilter<T>();
            // With no filter built, SourceControl comes back unfiltered.
            return filter == null ? SourceControl : SourceControl.Where(filter);
        }
    }
}
