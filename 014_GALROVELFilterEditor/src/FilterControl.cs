/*
 * Wraps one root filter group in a user control that can preview its condition text, switch
 * between simple and grouped modes, and save or reload the tree as XML. The root group is created
 * in the constructor but is only added to the panel on Load, which is also when it takes the
 * IsReadOnly value. Text output comes from the root group's BuildCondition in Simple or Sql form.
 * Restoring from XML clears the root group and then rebuilds nested groups and conditions
 * recursively, giving each one the current IsReadOnly.
 */
namespace GALROVEL.FilterEditor
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Xml;
    using GALROVEL.FilterEditor.Library.ConditionInfo;

    public partial class FilterControl : UserControl
    {
        /// <summary>
        /// The single root of the filter tree. Every build, reset and restore call goes through it,
        /// and nested groups are added beneath it.
        /// </summary>
        private readonly FilterGroup _rootCondition;

        public FilterControl()
        {
            InitializeComponent();

            _rootCondition = new FilterGroup();

            _lblHeader.Text = LocalizationRes.Value_PreviewConditions;
            _tsmiBuildConditions.Text = LocalizationRes.MenuStrip_BuildConditions;
            _tsmiBuildSqlConditions.Text = LocalizationRes.MenuStrip_BuildSqlConditions;
            _tsmiCopy.Text = LocalizationRes.MenuStrip_Copy;

            // Advanced mode is the starting state. Because the setter is private, only
            // ShowSimpleMode and ShowAdvancedMode can change it.
            IsShowAdvanced = true;
        }

        private void FilterControl_Load(object sender, EventArgs e)
        {
            // Read-only is copied to the root group once, here. Setting IsReadOnly after Load does
            // not reach the root group, but groups and conditions created later by
            // RestoreXmlConditions still read it.
            _rootCondition.IsReadOnly = IsReadOnly;
            _pnlNodeHolder.Controls.Add(_rootCondition);
        }

        [DefaultValue(true)]
        [Category("Filter Control")]
        public bool ShowPreview
        {
            get
            {
                // Returns true only when both the title strip and the preview box are visible.
                return _flpTitle.Visible && _txtResultConditions.Visible;
            }
            set
            {
                _flpTitle.Visible = value;
                _txtResultConditions.Visible = value;
            }
        }

        bool _IsReadOnly = false;
        [DefaultValue(false)]
        [Category("Filter Control")]
        public bool IsReadOnly
        {
            get { return _IsReadOnly; }
            set { _IsReadOnly = value; }
        }

        [Category("Filter Control")]
        public Color PreviewTitleBackColor
        {
            get
            {
                return _flpTitle.BackColor;
            }
            set
            {
                _flpTitle.BackColor = value;
            }
        }

        [Category("Filter Control")]
        public Color PreviewBackColor
        {
            get
            {
                return _txtResultConditions.BackColor;
            }
            set
            {
                _txtResultConditions.BackColor = value;
            }
        }


        bool _IsShowAdvanced;
        public bool IsShowAdvanced
        {
            get { return _IsShowAdvanced; }
            private set { _IsShowAdvanced = value; }
        }

        public void ShowSimpleMode()
        {
            // When the root reports HasGroup, the tree is reset before grouping is toggled, so the
            // mode switch starts from a fresh root.
            if (_rootCondition.HasGroup)
                Reset();

            _rootCondition.Grouping(false);
            _rootCondition.SimpleMode(true);

            IsShowAdvanced = false;
        }

        public void ShowAdvancedMode()
        {
            if (_rootCondition.HasGroup)
                Reset();

            _rootCondition.Grouping(true);
            _rootCondition.SimpleMode(false);

            IsShowAdvanced = true;
        }

        [Browsable(false)]
        public IList<ConditionInfo> MetaConditions
        {
            set
            {
                _rootCondition.ConditionInfoCollection = value;
            }
        }

        public string BuildSimpleConditions()
        {
            // Each call uses a new StringBuilder, and the root appends its whole tree in Simple
            // form.
            return _rootCondition.BuildCondition(new StringBuilder(), PreviewMode.Simple).ToString();
        }

        public string BuildSqlConditions()
        {
            return _rootCondition.BuildCondition(new StringBuilder(), PreviewMode.Sql).ToString();
        }

        public string BuildXmlConditions()
        {
            var sb = new StringBuilder();

            sb.Append("<Conditions>");

            // The root group is a control, so its XML is built on the UI thread. Invoke waits for
            // the delegate to finish, so sb is complete before the closing tag is appended.
            if (InvokeRequired)
                Invoke(new MethodInvoker(() => _rootCondition.BuildXmlCondition(sb)));
            else
                _rootCondition.BuildXmlCondition(sb);

            sb.Append("</Conditions>");

            return sb.ToString();
        }

        public void Reset()
        {
            _rootCondition.Reset();
        }

        public void RestoreXmlConditions(string xmlConditions)
        {
            RestoreXmlConditions(xmlConditions, _rootCondition);
        }

        private void RestoreXmlConditions(string xmlConditions, IFilterGroup filterGroup)
        {
            var xml = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities.
            xml.XmlResolver = null;
            xml.LoadXml(xmlConditions);

            // Only the first Group directly under a Conditions root is read. For example,
            // "<Conditions><Group Operator=...>...</Group></Conditions>" replaces the current
            // tree, while "<Conditions/>" leaves it unchanged.
            var xnGroup = xml.SelectSingleNode("Conditions/Group");
            if (xnGroup != null)
            {
                filterGroup.RemoveAllConditions();

                // The Group element must have an Operator attribute, because its value is read
                // without a check.
                filterGroup.Operator = xnGroup.Attributes["Operator"].Value;

                RetrieveConditions(xnGroup, filterGroup);
            }
        }

        private void RetrieveConditions(XmlNode xGroup, IFilterGroup filterGroup)
        {
            if (xGroup == null) return;

            // Children are handled in document order, and Group children recurse depth-first, so
            // the nesting and order in the XML are rebuilt. Elements with other names are ignored.
            foreach (XmlNode node in xGroup.ChildNodes)
            {
                if (node.Name.Equals("Group"))
                {
                    var group = filterGroup.AddNewGroup();
                    group.IsReadOnly = IsReadOnly;
                    group.Operator = node.Attributes["Operator"].Value;
                    RetrieveConditions(node, group);
                }
                else if (node.Name.Equals("Condition"))
                {
                    var cond = filterGroup.AddNewCondition();
                    cond.IsReadOnly = IsReadOnly;

                    var items = new List<Object>();

                    // If any ListItem children exist, Simple children are ignored. Each ListItem
                    // needs Value and Text child elements, and each Simple needs a Value element.
                    // A condition with neither kind passes an empty array.
                    if (node.SelectNodes("ListItem").Count > 0)
                    {
                        var xnItems = node.SelectNodes("ListItem");
                        if (xnItems != null)
                        {
                            foreach (var item in xnItems)
                            {
                                var xnItem = (XmlNode)item;

                                items.Add(new ListItem(xnItem["Value"].InnerText, xnItem["Text"].InnerText));
                            }
                        }
                    }
                    else if (node.SelectNodes("Simple").Count > 0)
                    {
                        var xnItems = node.SelectNodes("Simple");
                        if (xnItems != null)
                        {
                            foreach (var item in xnItems)
                            {
                                var xnItem = (XmlNode)item;
                                items.Add(xnItem["Value"].InnerText);
                            }
                        }
                    }

                    // Operand and Operator are required attributes on every Condition element.
                    cond.ChangeState(node.Attributes["Operand"].Value, node.Attributes["Operator"].Value, items.ToArray());
                }
            }
        }


        private void _tsmiBuildConditions_Click(object sender, EventArgs e)
        {
            _txtResultConditions.Clear();
            // The preview shows the text as it was built at click time and does not follow later
            // edits to the tree.
            _txtResultConditions.Text = _rootCondition.BuildCondition(new StringBuilder(), PreviewMode.Simple).ToString();
        }

        private void _tsmiBuildSqlConditions_Click(object sender, EventArgs e)
        {
            _txtResultConditions.Clear();
            _txtResultConditions.Text = _rootCondition.BuildCondition(new StringBuilder(), PreviewMode.Sql).ToString();
        }

        private void _tsmiCopy_Click(object sender, EventArgs e)
        {
            // Copies whatever the preview currently shows, which is empty until a build item has
            // been clicked.
            Clipboard.SetDataObject(_txtResultConditions.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
