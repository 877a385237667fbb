using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using GALROVEL.FilterEditor;
using GALROVEL.FilterEditor.Library.ConditionInfo;
using WindowsFormsApplication1;

namespace SearchLib
{
    /// <summary>
    /// The search panel of the search and filter forms: the filter editor over FilterConditionInfos,
    /// or a simpler ISearchControl shown in its place, and a Search button that raises
    /// FilterPrepaired. The editor's filter is kept as its XML and turned into a predicate by
    /// ExpressionTreeHelper.
    /// </summary>
    public class SearchControl : UserControl
    {
        private readonly FlowLayoutPanel _flp;
        private readonly FilterControl _filterControl;
        private readonly Button _btnSearch;
        private ISearchControl _searchControl;
        private List<FilterConditionInfo> _filterConditionInfos = new List<FilterConditionInfo>();

        public event EventHandler FilterPrepaired;

        public SearchControl()
        {
            _filterControl = new FilterControl { Size = new System.Drawing.Size(450, 250) };
            _btnSearch = new Button { Text = "Search", AutoSize = true };
            _btnSearch.Click += (s, e) => OnFilterPrepaired(EventArgs.Empty);
            _flp = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            _flp.Controls.Add(_filterControl);
            _flp.Controls.Add(_btnSearch);
            Controls.Add(_flp);
        }

        public IButtonControl SearchButton
        {
            get { return _btnSearch; }
        }

        /// <summary>
        /// The fields of the filter editor: text, numbers, dates, or a list when Objects is set.
        /// </summary>
        public List<FilterConditionInfo> FilterConditionInfos
        {
            get { return _filterConditionInfos; }
            set
            {
                _filterConditionInfos = value ?? new List<FilterConditionInfo>();
                _filterControl.MetaConditions = _filterConditionInfos.Select(ToConditionInfo).ToList();
            }
        }

        /// <summary>
        /// A simpler search control shown instead of the filter editor; null brings the editor back.
        /// </summary>
        public ISearchControl FilterControl
        {
            get { return _searchControl; }
            set
            {
                var old = _searchControl as Control;
                if (old != null) _flp.Controls.Remove(old);
                _searchControl = value;
                var control = value as Control;
                if (control != null)
                {
                    _flp.Controls.Add(control);
                    _flp.Controls.SetChildIndex(control, 0);
                }
                _filterControl.Visible = control == null;
            }
        }

        /// <summary>
        /// The predicate over T of the control shown; null when it holds no condition.
        /// </summary>
        public Expression GetFilter<T>()
        {
            if (_searchControl != null) return _searchControl.GetFilter<T>();
            return new ExpressionTreeHelper<T>(GetFilterString()).Applies();
        }

        public void LoadFilter(string filter)
        {
            _filterControl.RestoreXmlConditions(filter);
        }

        public string GetFilterString()
        {
            return _filterControl.BuildXmlConditions();
        }

        public void OnFilterPrepaired(EventArgs e)
        {
            var handler = FilterPrepaired;
            if (handler != null) handler(this, e);
        }

        private static ConditionInfo ToConditionInfo(FilterConditionInfo info)
        {
            var type = Nullable.GetUnderlyingType(info.Type) ?? info.Type;
            var numeric = type == typeof(byte) || type == typeof(short) || type == typeof(int) || type == typeof(long);
            DataType dataType;
            if (info.Objects != null) dataType = numeric ? DataType.FlatListNumeric : DataType.FlatListString;
            else if (numeric) dataType = DataType.SimpleNumeric;
            else if (type == typeof(DateTime)) dataType = DataType.CalendarDate;
            else dataType = DataType.SimpleString;

            var operand = new ListItem(info.Name, info.Text) { PropertyName = info.Name };
            var conditionInfo = new ConditionInfo(operand, dataType);
            if (info.Objects != null) conditionInfo.ConditionValues = info.Objects.Select(o => new ListItem(o, o.ToString())).ToList();
            return conditionInfo;
        }
    }
}
