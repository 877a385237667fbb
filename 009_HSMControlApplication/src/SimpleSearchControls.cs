using System;
using System.Linq.Expressions;
using System.Windows.Forms;
using SearchLib;

namespace HSMControlApplication
{
    /// <summary>
    /// Kinds of file-entry metadata beside MetaData.MetaDataType's (0, 1, 2, 5): Timestamp marks
    /// the time stamps, which the search lists leave out.
    /// </summary>
    public enum FileSystemEntryMetaDataType
    {
        Timestamp = 3,
    }
}

namespace HSMControlApplication.SimpleSearchControls
{
    /// <summary>
    /// A one-field search: rows whose name member contains the typed text; no text, no filter.
    /// </summary>
    public abstract class NameSearchControl : UserControl, ISearchControl
    {
        private readonly TextBox _text = new TextBox { Dock = DockStyle.Top };
        private readonly string _member;

        protected NameSearchControl(string member)
        {
            _member = member;
            Height = _text.Height;
            Controls.Add(_text);
        }

        public Expression GetFilter<T>()
        {
            if (string.IsNullOrEmpty(_text.Text))
                return null;
            var parameter = Expression.Parameter(typeof(T), "o");
            var body = Expression.Call(Expression.Property(parameter, _member), typeof(string).GetMethod("Contains", new[] { typeof(string) }), Expression.Constant(_text.Text));
            return Expression.Lambda<Func<T, bool>>(body, parameter);
        }

        public void GetFocus()
        {
            _text.Focus();
        }
    }

    public class FileSystemEntrySimpleSearchControl : NameSearchControl
    {
        public FileSystemEntrySimpleSearchControl() : base("FileSystemEntryName")
        {
        }

        /// <summary>The metadata the entries may be searched by, as "Group_Name;..." .</summary>
        public string Source { get; set; }
    }

    public class TapeSimpleSearchControl : NameSearchControl
    {
        public TapeSimpleSearchControl() : base("TapeName")
        {
        }
    }
}
