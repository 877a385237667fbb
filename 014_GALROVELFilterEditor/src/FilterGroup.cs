/*
 * A WinForms control for one group in a filter tree. A link label shows the group's operator and
 * opens a context menu to switch operator, add conditions or nested groups, or clear and remove.
 * Child nodes sit in the inherited FilterNodes list. BuildCondition and BuildXmlCondition walk
 * that list recursively, skipping empty nested groups and invalid conditions, and emit a text or
 * SQL preview or an XML form. Children created here copy IsReadOnly and subscribe to NodeRemoved,
 * so their removal drops them from this group's list. The operator lives in _operatorType, which
 * only ChangeOperators writes, together with the label text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GALROVEL.FilterEditor.Library;
using ConditionInfo = GALROVEL.FilterEditor.Library.ConditionInfo;

namespace GALROVEL.FilterEditor
{
    public sealed class FilterGroup : FilterNode, IFilterGroup
    {
        private LinkLabel _lnkLabel;
        private ContextMenuStrip _cms;
        private ToolStripMenuItem _tsmiAnd;
        private ToolStripMenuItem _tsmiOr;
        private ToolStripMenuItem _tsmiNotAnd;
        private ToolStripMenuItem _tsmiNotOr;
        private ToolStripSeparator _tss0;
        private FlowLayoutPanel _flp;
        private ToolStripMenuItem _tsmiAddCondition;
        private ToolStripMenuItem _tsmiAddGroup;
        private ToolStripSeparator _tss1;
        private ToolStripMenuItem _tsmiRemoveGroup;
        private ImageButton _imgbtnAdd;
        private Panel _pnlIndent;
        private ToolTip _toolTipAddCondition;
        private Panel _pnlGroup;
        private ToolStripMenuItem _tsmiRemoveAllConditions;
        /// <summary>
        /// Current group operator; BuildCondition reads it through GorupOperator and IsNot, and
        /// BuildXmlCondition writes its enum name into the Operator attribute.
        /// </summary>
        private ConditionInfo.OperatorType _operatorType;

        /// <summary>
        /// The components container owns the context menu and tool tip, so disposing it releases
        /// them; child controls are left to the base Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._lnkLabel = new System.Windows.Forms.LinkLabel();
            this._cms = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._tsmiAnd = new System.Windows.Forms.ToolStripMenuItem();
            this._tsmiOr = new System.Windows.Forms.ToolStripMenuItem();
            this._tsmiNotAnd = new System.Windows.Forms.ToolStripMenuItem();
            this._tsmiNotOr = new System.Windows.Forms.ToolStripMenuItem();
            this._tss0 = new System.Windows.Forms.ToolStripSeparator();
            this._tsmiAddCondition = new System.Windows.Forms.ToolStripMenuItem();
            this._tsmiAddGroup = new System.Windows.Forms.ToolStripMenuItem();
            this._tss1 = new System.Windows.Forms.ToolStripSeparator();
            this._tsmiRemoveAllConditions = new System.Windows.Forms.ToolStripMenuItem();
            this._tsmiRemoveGroup = new System.Windows.Forms.ToolStripMenuItem();
            this._flp = new System.Windows.Forms.FlowLayoutPanel();
            this._pnlIndent = new System.Windows.Forms.Panel();
            this._imgbtnAdd = new System.Windows.Forms.ImageButton();
            this._toolTipAddCondition = new System.Windows.Forms.ToolTip(this.components);
            this._pnlGroup = new System.Windows.Forms.Panel();
            this._cms.SuspendLayout();
            this._flp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._imgbtnAdd)).BeginInit();
            this._pnlGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // _lnkLabel
            // 
            this._lnkLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._lnkLabel.AutoSize = true;
            this._lnkLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lnkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this._lnkLabel.LinkColor = System.Drawing.Color.Red;
            this._lnkLabel.Location = new System.Drawing.Point(17, 4);
            this._lnkLabel.Margin = new System.Windows.Forms.Padding(1, 4, 1, 3);
            this._lnkLabel.Name = "_lnkLabel";
            this._lnkLabel.Size = new System.Drawing.Size(26, 13);
            this._lnkLabel.TabIndex = 0;
            this._lnkLabel.TabStop = true;
            this._lnkLabel.Text = "And";
            this._lnkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lnkLabel_LinkClicked);
            // 
            // _cms
            // 
            this._cms.ImageScalingSize = new System.Drawing.Size(13, 13);
            this._cms.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsmiAnd,
            this._tsmiOr,
            this._tsmiNotAnd,
            this._tsmiNotOr,
            this._tss0,
            this._tsmiAddCondition,
            this._tsmiAddGroup,
            this._tss1,
            this._tsmiRemoveAllConditions,
            this._tsmiRemoveGroup});
            this._cms.Name = "_cms";
            this._cms.Size = new System.Drawing.Size(186, 192);
            // 
            // _tsmiAnd
            // 
            this._tsmiAnd.Name = "_tsmiAnd";
            this._tsmiAnd.Size = new System.Drawing.Size(185, 22);
            this._tsmiAnd.Text = "And";
            this._tsmiAnd.Click += new System.EventHandler(this.OperatorClick);
            // 
            // _tsmiOr
            // 
            this._tsmiOr.Name = "_tsmiOr";
            this._tsmiOr.Size = new System.Drawing.Size(185, 22);
            this._tsmiOr.Text = "Or";
            this._tsmiOr.Click += new System.EventHandler(this.OperatorClick);
            // 
            // _tsmiNotAnd
            // 
            this._tsmiNotAnd.Name = "_tsmiNotAnd";
            this._tsmiNotAnd.Size = new System.Drawing.Size(185, 22);
            this._tsmiNotAnd.Text = "Not And";
            this._tsmiNotAnd.Click += new System.EventHandler(this.OperatorClick);
            // 
            // _tsmiNotOr
            // 
            this._tsmiNotOr.Name = "_tsmiNotOr";
            this._tsmiNotOr.Size = new System.Drawing.Size(185, 22);
            this._tsmiNotOr.Text = "Not Or";
            this._tsmiNotOr.Click += new System.EventHandler(this.OperatorClick);
            // 
            // _tss0
            // 
            this._tss0.Name = "_tss0";
            this._tss0.Size = new System.Drawing.Size(182, 6);
            // 
            // _tsmiAddCondition
            // 
            this._tsmiAddCondition.Name = "_tsmiAddCondition";
            this._tsmiAddCondition.Size = new System.Drawing.Size(185, 22);
            this._tsmiAddCondition.Text = "Add condition";
            this._tsmiAddCondition.Click += new System.EventHandler(this._tsmiAddCondition_Click);
            // 
            // _tsmiAddGroup
            // 
            this._tsmiAddGroup.Name = "_tsmiAddGroup";
            this._tsmiAddGroup.Size = new System.Drawing.Size(185, 22);
            this._tsmiAddGroup.Text = "Add group";
            this._tsmiAddGroup.Click += new System.EventHandler(this._tsmiAddGroup_Click);
            // 
            // _tss1
            // 
            this._tss1.Name = "_tss1";
            this._tss1.Size = new System.Drawing.Size(182, 6);
            // 
            // _tsmiRemoveAllConditions
            // 
            this._tsmiRemoveAllConditions.Name = "_tsmiRemoveAllConditions";
            this._tsmiRemoveAllConditions.Size = new System.Drawing.Size(185, 22);
            this._tsmiRemoveAllConditions.Text = "Remove all condition(s)";
            this._tsmiRemoveAllConditions.Click += new System.EventHandler(this._tsmiRemoveAllConditions_Click);
            // 
            // _tsmiRemoveGroup
            // 
            this._tsmiRemoveGroup.Name = "_tsmiRemoveGroup";
            this._tsmiRemoveGroup.Size = new System.Drawing.Size(185, 22);
            this._tsmiRemoveGroup.Text = "Remove group";
            this._tsmiRemoveGroup.Visible = false;
            this._tsmiRemoveGroup.Click += new System.EventHandler(this._tsmiRemoveGroup_Click);
            // 
            // _flp
            // 
            this._flp.Controls.Add(this._pnlIndent);
            this._flp.Controls.Add(this._lnkLabel);
            this._flp.Controls.Add(this._imgbtnAdd);
            this._flp.Dock = System.Windows.Forms.DockStyle.Fill;
            this._flp.Location = new System.Drawing.Point(0, 0);
            this._flp.Margin = new System.Windows.Forms.Padding(0);
            this._flp.Name = "_flp";
            this._flp.Size = new System.Drawing.Size(250, 21);
            this._flp.TabIndex = 0;
            // 
            // _pnlIndent
            // 
            this._pnlIndent.Location = new System.Drawing.Point(3, 3);
            this._pnlIndent.Name = "_pnlIndent";
            this._pnlIndent.Size = new System.Drawing.Size(10, 15);
            this._pnlIndent.TabIndex = 5;
            this._pnlIndent.Visible = false;
            // 
            // _imgbtnAdd
            // 
            this._imgbtnAdd.Cursor = System.Windows.Forms.Cursors.Hand;
            this._imgbtnAdd.DialogResult = System.Windows.Forms.DialogResult.None;
            this._imgbtnAdd.DownImage = null;
            this._imgbtnAdd.HoverImage = global::GALROVEL.FilterEditor.Images.AddConditionActive;
            this._imgbtnAdd.Location = new System.Drawing.Point(44, 4);
            this._imgbtnAdd.Margin = new System.Windows.Forms.Padding(0, 4, 0, 3);
            this._imgbtnAdd.Name = "_imgbtnAdd";
            this._imgbtnAdd.NormalImage = global::GALROVEL.FilterEditor.Images.AddConditionNormal;
            this._imgbtnAdd.Size = new System.Drawing.Size(13, 13);
            this._imgbtnAdd.TabIndex = 2;
            this._imgbtnAdd.TabStop = false;
            this._toolTipAddCondition.SetToolTip(this._imgbtnAdd, "Adds a new condition to this group");
            this._imgbtnAdd.Click += new System.EventHandler(this._imgbtnAdd_Click);
            // 
            // _toolTipAddCondition
            // 
            this._toolTipAddCondition.AutoPopDelay = 0;
            this._toolTipAddCondition.InitialDelay = 500;
            this._toolTipAddCondition.ReshowDelay = 0;
            // 
            // _pnlGroup
            // 
            this._pnlGroup.Controls.Add(this._flp);
            this._pnlGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this._pnlGroup.Location = new System.Drawing.Point(0, 0);
            this._pnlGroup.Name = "_pnlGroup";
            this._pnlGroup.Size = new System.Drawing.Size(250, 21);
            this._pnlGroup.TabIndex = 1;
            // 
            // FilterGroup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._pnlGroup);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "FilterGroup";
            this.Size = new System.Drawing.Size(250, 21);
            this.Load += new System.EventHandler(this.FilterGroup_Load);
            this._cms.ResumeLayout(false);
            this._flp.ResumeLayout(false);
            this._flp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._imgbtnAdd)).EndInit();
            this._pnlGroup.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// InitializeComponent must run first because ChangeOperators writes to _lnkLabel; Init
        /// then sets the menu item Tags that OperatorClick depends on.
        /// </summary>
        public FilterGroup()
        {
            InitializeComponent();
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Dock = System.Windows.Forms.DockStyle.Top;
            ChangeOperators(ConditionInfo.OperatorType.And);
            Init();
        }

        /// <summary>
        /// Checked at Load rather than in the constructor, so an IsReadOnly value set after
        /// construction but before the control loads still hides the add button.
        /// </summary>
        private void FilterGroup_Load(object sender, EventArgs e)
        {
            if (IsReadOnly)
                _imgbtnAdd.Visible = false;
        }

        /// <summary>
        /// The Depth setter also makes _tsmiRemoveGroup visible when depth is above zero, so the
        /// later of the two calls decides that item's visibility.
        /// </summary>
        public void Grouping(bool grouping)
        {
            _tsmiAddGroup.Visible = grouping;
            _tsmiRemoveGroup.Visible = grouping;
        }

        /// <summary>
        /// Only hides the negated menu choices; a group already set to NotAnd or NotOr keeps that
        /// operator.
        /// </summary>
        public void SimpleMode(bool simpleMode)
        {
            _tsmiNotAnd.Visible = !simpleMode;
            _tsmiNotOr.Visible = !simpleMode;
        }

        #region -- IFilterGroup Members --
        public bool IsReadOnly
        {
            get; set;
        }

        /// <summary>
        /// Looks at direct children only; a group nested deeper is not counted.
        /// </summary>
        public bool HasGroup
        {
            get { return FilterNodes.Any(o => o is FilterGroup); }
        }

        public bool HasCondition
        {
            get { return FilterNodes.Any(o => o is FilterCondition); }
        }

        /// <summary>
        /// Enum.IsDefined with a string matches exact, case-sensitive names only, so "NotOr" passes
        /// while "notor" or "1" is silently ignored, even though Enum.Parse below ignores case.
        /// Invoke moves the change to the UI thread because ChangeOperators touches the label.
        /// </summary>
        public string Operator
        {
            set
            {                
                if (Enum.IsDefined(typeof(ConditionInfo.OperatorType), value))
                {
                    if (InvokeRequired)
                    {                        
                        Invoke((MethodInvoker)(() => ChangeOperators((ConditionInfo.OperatorType)Enum.Parse(typeof(ConditionInfo.OperatorType), value, true))));
                    }
                    else
                        ChangeOperators((ConditionInfo.OperatorType)Enum.Parse(typeof(ConditionInfo.OperatorType), value, true));
                }
            }
        }

        /// <summary>
        /// Writes an opening "(" or "NOT (", then each child joined by the group separator, then
        /// trims leftovers. For example, an Or group with valid conditions A and B yields "(A OR
        /// B)". If every child is skipped, "(" plus ")" leaves "()", which is removed together with
        /// a preceding NOT.
        /// </summary>
        public override StringBuilder BuildCondition(StringBuilder sb, ConditionInfo.PreviewMode mode)
        {
            if ((FilterNodes == null) || (FilterNodes.Count == 0))
                return sb;


            if (IsNot)
            {
                sb.AppendFormat("{0} (", mode == ConditionInfo.PreviewMode.Sql ? "NOT" : Library.ConditionInfo.LocalizationRes.FilterClauseNot);
            }
            else
            {
                sb.Append("(");
            }



            for (var i = 0; i < FilterNodes.Count; i++)
            {


                if (FilterNodes[i] is FilterGroup)
                {
                    // A nested group with no children is skipped without a separator.
                    if (FilterNodes[i].FilterNodes.Count == 0)
                        continue;

                    var lengthBeforeGroup = sb.Length;
                    FilterNodes[i].BuildCondition(sb, mode);
                    if (i + 1 < FilterNodes.Count)
                    {
                        // Skips the separator when the nested group wrote nothing, or nothing
                        // follows this group's opening parenthesis, so the output never reads
                        // "( AND ..." or repeats the operator.
                        if (sb.Length > lengthBeforeGroup && !sb.ToString().EndsWith("("))
                        {
                            sb.AppendFormat(" {0} ", GorupOperator(mode));
                        }
                    }
                }

                if (FilterNodes[i] is FilterCondition)
                {
                    // Invalid conditions contribute nothing, but the separator after an earlier
                    // node may already be written; the trims after the loop take care of that.
                    if (!((FilterCondition)FilterNodes[i]).IsValid)
                        continue;

                    FilterNodes[i].BuildCondition(sb, mode);

                    if (i + 1 < FilterNodes.Count)
                    {
                        // The separator is appended whenever any node follows, even one that is
                        // later skipped. With A, B valid and C invalid, the builder holds "(A AND
                        // B AND " until the trim.
                        sb.AppendFormat(" {0} ", GorupOperator(mode));
                    }

                }

            }

            // Removes a trailing " AND " left when the last nodes were skipped. The length of the
            // localized word plus 2 covers the spaces on both sides; with "AND" that is 5
            // characters. The check uses the localized word only, so in Sql mode the literal
            // "AND" is trimmed only when it matches that word.
            if (sb.ToString().EndsWith(ConditionInfo.LocalizationRes.FilterClauseAnd + " ", StringComparison.CurrentCultureIgnoreCase))
            {
                // Remove returns the same builder instance, so the reassignment changes nothing;
                // the removal starts the localized word's length plus two before the end.
                sb = sb.Remove(sb.Length - Library.ConditionInfo.LocalizationRes.FilterClauseAnd.Length - 2, Library.ConditionInfo.LocalizationRes.FilterClauseAnd.Length + 2);
            }


            if (sb.ToString().EndsWith(ConditionInfo.LocalizationRes.FilterClauseOr + " ", StringComparison.CurrentCultureIgnoreCase))
            {
                sb = sb.Remove(sb.Length - Library.ConditionInfo.LocalizationRes.FilterClauseOr.Length - 2, Library.ConditionInfo.LocalizationRes.FilterClauseOr.Length + 2);
            }



            sb.Append(")");

            // EndsWith inspects the whole builder, including text a parent group wrote before this
            // call, not just this group's output.
            if (sb.ToString().EndsWith("()"))
            {
                sb.Remove(sb.Length - 2, 2);

                if (sb.ToString().EndsWith(ConditionInfo.LocalizationRes.FilterClauseNot + " ", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Removes the word plus its trailing space, e.g. "NOT " (4 characters) when
                    // the localized word is "NOT".
                    sb.Remove(sb.Length - Library.ConditionInfo.LocalizationRes.FilterClauseNot.Length - 1, Library.ConditionInfo.LocalizationRes.FilterClauseNot.Length + 1);

                }
            }



            return sb;
        }

        /// <summary>
        /// No separators are written here, so no trimming is needed. An empty result is detected by
        /// the exact empty element. For Or that is `&lt;Group Operator="Or"&gt;&lt;/Group&gt;`, 29
        /// characters, which are removed again.
        /// </summary>
        public override StringBuilder BuildXmlCondition(StringBuilder sb)
        {

            if ((FilterNodes == null) || (FilterNodes.Count == 0))
                return sb;

            sb.AppendFormat("<Group Operator=\"{0}\">", _operatorType);
            for (var i = 0; i < FilterNodes.Count; i++)
            {


                if (FilterNodes[i] is FilterGroup)
                {
                    // Empty nested groups and invalid conditions are skipped, as in
                    // BuildCondition.
                    if (FilterNodes[i].FilterNodes.Count == 0)
                        continue;

                    FilterNodes[i].BuildXmlCondition(sb);
                }

                if (FilterNodes[i] is FilterCondition)
                {
                    if (!((FilterCondition)FilterNodes[i]).IsValid)
                        continue;

                    FilterNodes[i].BuildXmlCondition(sb);


                }

            }

            sb.Append("</Group>");

            var emptyGroupFilter = $"<Group Operator=\"{_operatorType}\"></Group>";
            // The check is on the builder's end, which after a skipped-everything loop is exactly
            // the opening tag just written followed by the closing tag.
            if (sb.ToString().EndsWith(emptyGroupFilter, StringComparison.CurrentCultureIgnoreCase))
            {
                sb.Remove(sb.Length - emptyGroupFilter.Length, emptyGroupFilter.Length);
            }


            return sb;
        }


        #endregion

        #region -- event handlers --

        private void _tsmiAddCondition_Click(object sender, EventArgs e)
        {
            AddNewCondition2();
        }

        private void _tsmiAddGroup_Click(object sender, EventArgs e)
        {
            AddNewGroup();
        }

        private void _tsmiRemoveAllConditions_Click(object sender, EventArgs e)
        {
            RemoveAllConditions();
        }

        /// <summary>
        /// Hands this group to the base class's RemoveFilter.
        /// </summary>
        private void _tsmiRemoveGroup_Click(object sender, EventArgs e)
        {
            RemoveFilter(this);
        }

        /// <summary>
        /// The Tag values set in Init drive this handler; a menu item without a Tag would fail the
        /// unboxing cast.
        /// </summary>
        private void OperatorClick(object sender, EventArgs e)
        {
            var tsmi = (ToolStripMenuItem)sender;
            ChangeOperators((ConditionInfo.OperatorType)tsmi.Tag);
        }

        /// <summary>
        /// The menu opens only on a left click when the group is editable. It sits just under the
        /// label, at the left edge or, in right-to-left layouts, near the right edge. With the
        /// designer bounds (top 4, height 13), y is 17 - 3 = 14.
        /// </summary>
        private void _lnkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

            if (!IsReadOnly)
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    if (RightToLeft == System.Windows.Forms.RightToLeft.No)
                    {
                        _cms.Show(_lnkLabel, 2, _lnkLabel.Bounds.Bottom - 3);
                    }
                    else
                    {
                        _cms.Show(_lnkLabel, _lnkLabel.Width - 2, _lnkLabel.Bounds.Bottom - 3);
                    }

                }
        }

        private void _imgbtnAdd_Click(object sender, EventArgs e)
        {
            AddNewCondition2();
        }
        #endregion

        #region -- PRIVATE METHODS --
        /// <summary>
        /// Returns the interface view of AddNewGroup2 for IFilterGroup callers.
        /// </summary>
        public IFilterGroup AddNewGroup()
        {
            return AddNewGroup2();
        }

        /// <summary>
        /// The child copies this group's read-only state. Subscribing NodeRemoved lets this group
        /// drop the child from FilterNodes when the child reports its removal.
        /// </summary>
        public FilterGroup AddNewGroup2()
        {
            var fg = new FilterGroup();
            fg.IsReadOnly = IsReadOnly;
            fg.FilterNodeRemoved += NodeRemoved;
            AddFilter(fg, this);
            return fg;
        }

        public IFilterCondition AddNewCondition()
        {
            return AddNewCondition2();
        }

        /// <summary>
        /// Mirrors AddNewGroup2 for a condition: same read-only copy and removal subscription.
        /// </summary>
        public FilterCondition AddNewCondition2()
        {
            var fc = new FilterCondition();
            fc.IsReadOnly = IsReadOnly;
            fc.FilterNodeRemoved += NodeRemoved;
            AddFilter(fc, this);
            return fc;
        }

        /// <summary>
        /// Clears conditions first, then returns the operator to And, so a reset group renders as
        /// an empty And group.
        /// </summary>
        public void Reset()
        {
            RemoveAllConditions();
            ChangeOperators(ConditionInfo.OperatorType.And);
        }

        /// <summary>
        /// Depth above zero shows the remove-group item, its separator and an indent of value * 15
        /// - 1 pixels (depth 1 gives 14, depth 2 gives 29). A later value of zero or less does not
        /// hide them again.
        /// </summary>
        protected override int Depth
        {
            get
            {
                return base.Depth;
            }
            set
            {
                if (value > 0)
                {
                    _tss1.Visible = true;
                    _tsmiRemoveGroup.Visible = true;
                    _pnlIndent.Visible = true;
                    _pnlIndent.Width = value * 15 - 1;
                }
                base.Depth = value;
            }
        }

        /// <summary>
        /// NotAnd and NotOr share the separator of And and Or; the negation is applied once, by the
        /// "NOT (" prefix in BuildCondition. Sql mode uses fixed keywords, while other modes use
        /// the localized words.
        /// </summary>
        private string GorupOperator(ConditionInfo.PreviewMode mode)
        {
            switch (_operatorType)
            {
                case ConditionInfo.OperatorType.And:
                case ConditionInfo.OperatorType.NotAnd:
                    return mode == ConditionInfo.PreviewMode.Sql ? "AND" : Library.ConditionInfo.LocalizationRes.FilterClauseAnd;
                case ConditionInfo.OperatorType.Or:
                case ConditionInfo.OperatorType.NotOr:

                    return mode == ConditionInfo.PreviewMode.Sql ? "OR" : ConditionInfo.LocalizationRes.FilterClauseOr;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        private bool IsNot
        {
            get { return _operatorType == ConditionInfo.OperatorType.NotAnd || _operatorType == ConditionInfo.OperatorType.NotOr; }
        }

        /// <summary>
        /// An undefined value throws before _operatorType is assigned, so the stored operator and
        /// the label stay unchanged.
        /// </summary>
        private void ChangeOperators(ConditionInfo.OperatorType type)
        {
            switch (type)
            {
                case ConditionInfo.OperatorType.And:
                    _lnkLabel.Text = Library.ConditionInfo.LocalizationRes.FilterClauseAnd;
                    break;
                case ConditionInfo.OperatorType.Or:
                    _lnkLabel.Text = Library.ConditionInfo.LocalizationRes.FilterClauseOr;

                    break;
                case ConditionInfo.OperatorType.NotAnd:
                    _lnkLabel.Text = Library.ConditionInfo.LocalizationRes.FilterClauseNotAnd;
                    break;

                case ConditionInfo.OperatorType.NotOr:
                    _lnkLabel.Text = Library.ConditionInfo.LocalizationRes.FilterClauseNotOr; break;

                default:
                    throw new ArgumentOutOfRangeException("type");
            }
            _operatorType = type;
        }

        /// <summary>
        /// Linear search by filter key; only the first match is removed, and an unknown key leaves
        /// the list as it is.
        /// </summary>
        private void NodeRemoved(object sender, Guid guid)
        {
            for (var i = 0; i < FilterNodes.Count; i++)
            {
                if (FilterNodes[i].GetFilterKey == guid)
                {
                    FilterNodes.RemoveAt(i);
                    return;
                }
            }

        }

        #endregion

        #region -- localization --
        /// <summary>
        /// Replaces the designer's fixed texts with localized ones, assigns icons, and stores each
        /// operator item's enum value in its Tag for OperatorClick. The label is reset to the And
        /// word, matching the And operator set just before in the constructor.
        /// </summary>
        private void Init()
        {
            _tsmiAnd.Image = FilterIconHelper.GetAndIcon();
            _tsmiAnd.Text = Library.ConditionInfo.LocalizationRes.FilterClauseAnd;
            _tsmiAnd.Tag = ConditionInfo.OperatorType.And;

            _tsmiOr.Image = FilterIconHelper.GetOrIcon();
            _tsmiOr.Text = Library.ConditionInfo.LocalizationRes.FilterClauseOr;
            _tsmiOr.Tag = ConditionInfo.OperatorType.Or;

            _tsmiNotAnd.Image = FilterIconHelper.GetNotAndIcon();
            _tsmiNotAnd.Text = Library.ConditionInfo.LocalizationRes.FilterClauseNotAnd;
            _tsmiNotAnd.Tag = ConditionInfo.OperatorType.NotAnd;

            _tsmiNotOr.Image = FilterIconHelper.GetNotOrIcon();
            _tsmiNotOr.Text = Library.ConditionInfo.LocalizationRes.FilterClauseNotOr;
            _tsmiNotOr.Tag = ConditionInfo.OperatorType.NotOr;

            _tsmiAddCondition.Image = FilterIconHelper.GetAddConditionIcon();
            _tsmiAddCondition.Text = Library.ConditionInfo.LocalizationRes.ContextMenu_AddCondition;

            _tsmiAddGroup.Image = FilterIconHelper.GetAddGroupIcon();
            _tsmiAddGroup.Text = Library.ConditionInfo.LocalizationRes.ContextMenu_AddGroup;

            _tsmiRemoveGroup.Image = FilterIconHelper.GetRemoveGroupIcon();
            _tsmiRemoveGroup.Text = Library.ConditionInfo.LocalizationRes.ContextMenu_RemoveGroup;

            _tsmiRemoveAllConditions.Image = FilterIconHelper.GetRemoveAllConditionIcon();
            _tsmiRemoveAllConditions.Text = Library.ConditionInfo.LocalizationRes.ContextMenu_RemoveAllConditions;

            _toolTipAddCondition.SetToolTip(_imgbtnAdd, Library.ConditionInfo.LocalizationRes.ToolTip_AddCondition);
            _lnkLabel.Text = Library.ConditionInfo.LocalizationRes.FilterClauseAnd;
        }
        #endregion
    }
}
