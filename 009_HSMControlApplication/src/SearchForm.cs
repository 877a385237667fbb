/*
 * Hosts a SearchControl in a form and forwards filter reading, loading and condition access to it.
 * When the control raises FilterPrepaired, the form notifies the single
 * FilterPreprationAwareOneTime listener first, then each added listener in the order it was added.
 * The Enter key and OnFIlterPrePaired both call the control's OnFilterPrepaired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SearchLib;

namespace HSMControlApplication
{
  public partial class SearchForm : Form
  {
    /// <summary>
    /// Filled by AddFilterPreprationAware; this class never removes entries.
    /// </summary>
    private readonly List<IFilterPreprationAware> _filterPreprationAware = new List<IFilterPreprationAware>();

    public SearchForm()
    {
      InitializeComponent();

      searchControl1.FilterPrepaired += searchControl1_FilterPrepaired;
      Shown += SearchForm_Shown;

      // KeyPreview lets the form see Enter before the focused child control handles it.
      KeyPreview = true;
      KeyDown += SearchForm_KeyDown;
    }

    private void SearchForm_Shown(object sender, EventArgs e)
    {
      if (SearchControl != null)
      {
        SearchControl.GetFocus();
      }
    }

    private void SearchForm_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyData == Keys.Return)
      {
        // Suppressing the key press keeps Enter from also reaching the focused control.
        e.SuppressKeyPress = true;
        searchControl1.OnFilterPrepaired(new EventArgs());
      }
    }

    private void searchControl1_FilterPrepaired(object sender, EventArgs e)
    {
      if (FilterPreprationAwareOneTime != null)
      {
        FilterPreprationAwareOneTime.FilterPrepaired();
      }

      foreach (IFilterPreprationAware faw in _filterPreprationAware)
      {
        faw.FilterPrepaired();
      }
    }

    public IFilterPreprationAware FilterPreprationAwareOneTime { get; set; }

    public void AddFilterPreprationAware(IFilterPreprationAware filterPreprationAware)
    {
      _filterPreprationAware.Add(filterPreprationAware);
    }

    public List<FilterConditionInfo> FilterConditionInfos
    {
      // ToList returns a new list, so changes to it reach the control only when assigned back
      // through the setter.
      get { return searchControl1.FilterConditionInfos.ToList(); }
      set { searchControl1.FilterConditionInfos = value; }
    }

    /// <summary>
    /// SearchForm_Shown gives this control focus when it is set.
    /// </summary>
    public ISearchControl SearchControl
    {
      get { return searchControl1.FilterControl; }
      set { searchControl1.FilterControl = value; }
    }

    /// <summary>
    /// Get the filter
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns>The current active filter or null</returns>
    public System.Linq.Expressions.Expression GetFilter<T>()
    {
      return searchControl1.GetFilter<T>();
    }

    public void LoadFilter(string filterString)
    {
      searchControl1.LoadFilter(filterString);
    }

    public string GetFilterString()
    {
      return searchControl1.GetFilterString();
    }

    public void OnFIlterPrePaired()
    {
      searchControl1.OnFilterPrepaired(new EventArgs());
    }
  }
}
