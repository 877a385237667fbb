/*
 * A Windows Forms control for one leaf condition of a filter tree, laid out in a single row as an
 * operand link, an operator link, a value editor, a remove button and a hidden accept button.
 * Assigning ConditionInfoCollection fills the operand menu, selects its first entry and calls
 * ChangeOperand. ChangeOperand shows only the operator menu items the chosen ConditionInfo lists,
 * then calls ChangeOperators. ChangeOperators sets the operator link text and calls
 * InitOperandValue to rebuild the value editor. Edits flow back through ConditionValueChanged into
 * the current ConditionInfo, which BuildCondition and BuildXmlCondition ask to produce the
 * condition text.
 */
#region Using Directives
using System;
using System.Windows.Forms;
using System.Collections;
using System.Text;
using System.ComponentModel;
using GALROVEL.FilterEditor.Library.ConditionInfo;
using System.Collections.Generic;
#endregion

namespace GALROVEL.FilterEditor
{
    /// <summary>
    /// Condition control, represents terminal node of QLI tree.
    /// </summary>
    public sealed class FilterCondition : FilterNode, IFilterCondition
    {
        #region Designer Fields

        /// <summary>
        /// Row container; controls flow in the order they are added in InitializeComponent: indent,
        /// operand link, operator link, value panel, remove button, accept button.
        /// </summary>
        private global::System.Windows.Forms.FlowLayoutPanel _flp;
        private global::System.Windows.Forms.LinkLabel _lnkOperands;
        private global::System.Windows.Forms.ImageButton _imgbtnRemove;
        private global::System.Windows.Forms.LinkLabel _lnkOperators;
        /// <summary>
        /// Indent spacer whose width the Depth setter sets from the node's depth in the tree.
        /// </summary>
        private global::System.Windows.Forms.Panel _pnlIndent;
        /// <summary>
        /// Operand menu gets no designer items; the ConditionInfoCollection setter adds one entry
        /// per ConditionInfo at run time.
        /// </summary>
        private global::System.Windows.Forms.ContextMenuStrip _cmsOperands;
        /// <summary>
        /// Operator menu; Init gives each item an OperatorType Tag, and ChangeOperand decides per
        /// operand which items are visible.
        /// </summary>
        private global::System.Windows.Forms.ContextMenuStrip _cmsOperators;
        /// <summary>
        /// Shared by both the remove button and the accept button for their tooltips.
        /// </summary>
        private global::System.Windows.Forms.ToolTip _toolTipRemoveCondition;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiEquals;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiDoseNotEqual;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiIsGreaterThan;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiIsGreaterThanOrEqual;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiIsLessThan;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiIsLessThanOrEqual;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiIsBlank;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiIsNotBlank;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiIsBetween;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiIsNotBetween;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiIsAnyOf;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiIsNoneOf;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiContains;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiDoseNotContains;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiBeginWith;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiEndWith;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiIsLike;
        private global::System.Windows.Forms.ToolStripMenuItem _tsmiIsNotLike;
        /// <summary>
        /// Holds at most one value editor, which InitOperandValue replaces whenever the operator
        /// changes.
        /// </summary>
        private global::System.Windows.Forms.Panel _pnlValue;
        /// <summary>
        /// Starts hidden; the value editors' ValueEditing and ValueEdited events show and hide it.
        /// </summary>
        private global::System.Windows.Forms.ImageButton _imgbtnAccept;

        #endregion

        /// <summary>
        /// The components container owns the two context menus and the tooltip, because they were
        /// built with it as their container, so disposing it releases them; base.Dispose handles
        /// the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region InitializeComponent

        /// <summary>
        /// Builds the designer layout and wires the handlers; every operator item shares
        /// OperatorClick and starts hidden, and the English texts set here are later replaced with
        /// localized ones by Init.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new global::System.ComponentModel.Container();
            this._flp = new global::System.Windows.Forms.FlowLayoutPanel();
            this._pnlIndent = new global::System.Windows.Forms.Panel();
            this._lnkOperands = new global::System.Windows.Forms.LinkLabel();
            this._lnkOperators = new global::System.Windows.Forms.LinkLabel();
            this._pnlValue = new global::System.Windows.Forms.Panel();
            this._imgbtnRemove = new global::System.Windows.Forms.ImageButton();
            this._imgbtnAccept = new global::System.Windows.Forms.ImageButton();
            this._cmsOperands = new global::System.Windows.Forms.ContextMenuStrip(this.components);
            this._cmsOperators = new global::System.Windows.Forms.ContextMenuStrip(this.components);
            this._tsmiEquals = new global::System.Windows.Forms.ToolStripMenuItem();
            this._tsmiDoseNotEqual = new global::System.Windows.Forms.ToolStripMenuItem();
            this._tsmiIsGreaterThan = new global::System.Windows.Forms.ToolStripMenuItem();
            this._tsmiIsGreaterThanOrEqual = new global::System.Windows.Forms.ToolStripMenuItem();
            this._tsmiIsLessThan = new global::System.Windows.Forms.ToolStripMenuItem();
            this._tsmiIsLessThanOrEqual = new global::System.Windows.Forms.ToolStripMenuItem();
            this._tsmiIsBlank = new global::System.Windows.Forms.ToolStripMenuItem();
            this._tsmiIsNotBlank = new global::System.Windows.Forms.ToolStripMenuItem();
            this._tsmiContains = new global::System.Windows.Forms.ToolStripMenuItem();
            this._tsmiDoseNotContains = new global::System.Windows.Forms.ToolStripMenuItem();
            this._tsmiBeginWith = new global::System.Windows.Forms.ToolStripMenuItem();
            this._tsmiEndWith = new global::System.Windows.Forms.ToolStripMenuItem();
            this._tsmiIsLike = new global::System.Windows.Forms.ToolStripMenuItem();
            this._tsmiIsNotLike = new global::System.Windows.Forms.ToolStripMenuItem();
            this._tsmiIsBetween = new global::System.Windows.Forms.ToolStripMenuItem();
            this._tsmiIsNotBetween = new global::System.Windows.Forms.ToolStripMenuItem();
            this._tsmiIsAnyOf = new global::System.Windows.Forms.ToolStripMenuItem();
            this._tsmiIsNoneOf = new global::System.Windows.Forms.ToolStripMenuItem();
            this._toolTipRemoveCondition = new global::System.Windows.Forms.ToolTip(this.components);
            this._flp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._imgbtnRemove)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._imgbtnAccept)).BeginInit();
            this._cmsOperators.SuspendLayout();
            this.SuspendLayout();
            // 
            // _flp
            // 
            this._flp.Controls.Add(this._pnlIndent);
            this._flp.Controls.Add(this._lnkOperands);
            this._flp.Controls.Add(this._lnkOperators);
            this._flp.Controls.Add(this._pnlValue);
            this._flp.Controls.Add(this._imgbtnRemove);
            this._flp.Controls.Add(this._imgbtnAccept);
            this._flp.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this._flp.Location = new global::System.Drawing.Point(0, 0);
            this._flp.Margin = new global::System.Windows.Forms.Padding(0);
            this._flp.Name = "_flp";
            this._flp.Size = new global::System.Drawing.Size(250, 21);
            this._flp.TabIndex = 1;
            // 
            // _pnlIndent
            // 
            this._pnlIndent.Location = new global::System.Drawing.Point(3, 3);
            this._pnlIndent.Name = "_pnlIndent";
            this._pnlIndent.Size = new global::System.Drawing.Size(10, 15);
            this._pnlIndent.TabIndex = 4;
            // 
            // _lnkOperands
            // 
            this._lnkOperands.ActiveLinkColor = global::System.Drawing.Color.Blue;
            this._lnkOperands.Anchor = global::System.Windows.Forms.AnchorStyles.Left;
            this._lnkOperands.AutoSize = true;
            this._lnkOperands.Font = new global::System.Drawing.Font("Tahoma", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lnkOperands.LinkBehavior = global::System.Windows.Forms.LinkBehavior.HoverUnderline;
            this._lnkOperands.LinkColor = global::System.Drawing.Color.Blue;
            this._lnkOperands.Location = new global::System.Drawing.Point(16, 3);
            this._lnkOperands.Margin = new global::System.Windows.Forms.Padding(0, 2, 0, 3);
            this._lnkOperands.Name = "_lnkOperands";
            this._lnkOperands.Size = new global::System.Drawing.Size(15, 13);
            this._lnkOperands.TabIndex = 0;
            this._lnkOperands.TabStop = true;
            this._lnkOperands.Text = "[]";
            this._lnkOperands.LinkClicked += new global::System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lnkOperands_LinkClicked);
            // 
            // _lnkOperators
            // 
            this._lnkOperators.ActiveLinkColor = global::System.Drawing.Color.Green;
            this._lnkOperators.Anchor = global::System.Windows.Forms.AnchorStyles.Left;
            this._lnkOperators.AutoSize = true;
            this._lnkOperators.Font = new global::System.Drawing.Font("Tahoma", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lnkOperators.LinkBehavior = global::System.Windows.Forms.LinkBehavior.HoverUnderline;
            this._lnkOperators.LinkColor = global::System.Drawing.Color.Green;
            this._lnkOperators.Location = new global::System.Drawing.Point(31, 3);
            this._lnkOperators.Margin = new global::System.Windows.Forms.Padding(0, 2, 0, 3);
            this._lnkOperators.Name = "_lnkOperators";
            this._lnkOperators.Size = new global::System.Drawing.Size(38, 13);
            this._lnkOperators.TabIndex = 3;
            this._lnkOperators.TabStop = true;
            this._lnkOperators.Text = "Equals";
            this._lnkOperators.LinkClicked += new global::System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lnkOperators_LinkClicked);
            // 
            // _pnlValue
            // 
            this._pnlValue.AutoSize = true;
            this._pnlValue.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._pnlValue.Location = new global::System.Drawing.Point(69, 0);
            this._pnlValue.Margin = new global::System.Windows.Forms.Padding(0);
            this._pnlValue.Name = "_pnlValue";
            this._pnlValue.Size = new global::System.Drawing.Size(0, 0);
            this._pnlValue.TabIndex = 0;
            // 
            // _imgbtnRemove
            // 
            this._imgbtnRemove.Cursor = global::System.Windows.Forms.Cursors.Hand;
            this._imgbtnRemove.DialogResult = global::System.Windows.Forms.DialogResult.None;
            this._imgbtnRemove.DownImage = null;
            this._imgbtnRemove.HoverImage = global::GALROVEL.FilterEditor.Images.RemoveConditionActive;
            this._imgbtnRemove.Location = new global::System.Drawing.Point(69, 4);
            this._imgbtnRemove.Margin = new global::System.Windows.Forms.Padding(0, 4, 0, 3);
            this._imgbtnRemove.Name = "_imgbtnRemove";
            this._imgbtnRemove.NormalImage = global::GALROVEL.FilterEditor.Images.RemoveConditionNormal;
            this._imgbtnRemove.Size = new global::System.Drawing.Size(13, 13);
            this._imgbtnRemove.TabIndex = 2;
            this._imgbtnRemove.TabStop = false;
            this._toolTipRemoveCondition.SetToolTip(this._imgbtnRemove, "Removes this condition");
            this._imgbtnRemove.Click += new global::System.EventHandler(this._imgbtnRemove_Click);
            // 
            // _imgbtnAccept
            // 
            this._imgbtnAccept.Cursor = global::System.Windows.Forms.Cursors.Hand;
            this._imgbtnAccept.DialogResult = global::System.Windows.Forms.DialogResult.None;
            this._imgbtnAccept.DownImage = null;
            this._imgbtnAccept.HoverImage = null;
            this._imgbtnAccept.Location = new global::System.Drawing.Point(85, 4);
            this._imgbtnAccept.Margin = new global::System.Windows.Forms.Padding(3, 4, 3, 3);
            this._imgbtnAccept.Name = "_imgbtnAccept";
            this._imgbtnAccept.NormalImage = global::GALROVEL.FilterEditor.Images.Accept;
            this._imgbtnAccept.Size = new global::System.Drawing.Size(13, 13);
            this._imgbtnAccept.TabIndex = 5;
            this._imgbtnAccept.TabStop = false;
            this._toolTipRemoveCondition.SetToolTip(this._imgbtnAccept, "Accept this condition");
            this._imgbtnAccept.Visible = false;
            this._imgbtnAccept.Click += new global::System.EventHandler(this._imgbtnAccept_Click);
            // 
            // _cmsOperands
            // 
            this._cmsOperands.Name = "_cmsOperands";
            this._cmsOperands.ShowImageMargin = false;
            this._cmsOperands.Size = new global::System.Drawing.Size(36, 4);
            // 
            // _cmsOperators
            // 
            this._cmsOperators.ImageScalingSize = new global::System.Drawing.Size(13, 13);
            this._cmsOperators.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this._tsmiEquals,
            this._tsmiDoseNotEqual,
            this._tsmiIsGreaterThan,
            this._tsmiIsGreaterThanOrEqual,
            this._tsmiIsLessThan,
            this._tsmiIsLessThanOrEqual,
            this._tsmiIsBlank,
            this._tsmiIsNotBlank,
            this._tsmiContains,
            this._tsmiDoseNotContains,
            this._tsmiBeginWith,
            this._tsmiEndWith,
            this._tsmiIsLike,
            this._tsmiIsNotLike,
            this._tsmiIsBetween,
            this._tsmiIsNotBetween,
            this._tsmiIsAnyOf,
            this._tsmiIsNoneOf});
            this._cmsOperators.Name = "_cmsOperators";
            this._cmsOperators.Size = new global::System.Drawing.Size(190, 400);
            // 
            // _tsmiEquals
            // 
            this._tsmiEquals.Name = "_tsmiEquals";
            this._tsmiEquals.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiEquals.Text = "Equals";
            this._tsmiEquals.Visible = false;
            this._tsmiEquals.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _tsmiDoseNotEqual
            // 
            this._tsmiDoseNotEqual.Name = "_tsmiDoseNotEqual";
            this._tsmiDoseNotEqual.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiDoseNotEqual.Text = "Dose not equal";
            this._tsmiDoseNotEqual.Visible = false;
            this._tsmiDoseNotEqual.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _tsmiIsGreaterThan
            // 
            this._tsmiIsGreaterThan.Name = "_tsmiIsGreaterThan";
            this._tsmiIsGreaterThan.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiIsGreaterThan.Text = "Is greater than";
            this._tsmiIsGreaterThan.Visible = false;
            this._tsmiIsGreaterThan.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _tsmiIsGreaterThanOrEqual
            // 
            this._tsmiIsGreaterThanOrEqual.Name = "_tsmiIsGreaterThanOrEqual";
            this._tsmiIsGreaterThanOrEqual.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiIsGreaterThanOrEqual.Text = "Is greater than or equal";
            this._tsmiIsGreaterThanOrEqual.Visible = false;
            this._tsmiIsGreaterThanOrEqual.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _tsmiIsLessThan
            // 
            this._tsmiIsLessThan.Name = "_tsmiIsLessThan";
            this._tsmiIsLessThan.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiIsLessThan.Text = "Is less than";
            this._tsmiIsLessThan.Visible = false;
            this._tsmiIsLessThan.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _tsmiIsLessThanOrEqual
            // 
            this._tsmiIsLessThanOrEqual.Name = "_tsmiIsLessThanOrEqual";
            this._tsmiIsLessThanOrEqual.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiIsLessThanOrEqual.Text = "Is less than or equal";
            this._tsmiIsLessThanOrEqual.Visible = false;
            this._tsmiIsLessThanOrEqual.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _tsmiIsBlank
            // 
            this._tsmiIsBlank.Name = "_tsmiIsBlank";
            this._tsmiIsBlank.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiIsBlank.Text = "Is blank";
            this._tsmiIsBlank.Visible = false;
            this._tsmiIsBlank.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _tsmiIsNotBlank
            // 
            this._tsmiIsNotBlank.Name = "_tsmiIsNotBlank";
            this._tsmiIsNotBlank.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiIsNotBlank.Text = "Is not blank";
            this._tsmiIsNotBlank.Visible = false;
            this._tsmiIsNotBlank.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _tsmiContains
            // 
            this._tsmiContains.Name = "_tsmiContains";
            this._tsmiContains.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiContains.Text = "Contains";
            this._tsmiContains.Visible = false;
            this._tsmiContains.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _tsmiDoseNotContains
            // 
            this._tsmiDoseNotContains.Name = "_tsmiDoseNotContains";
            this._tsmiDoseNotContains.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiDoseNotContains.Text = "Dose not contains";
            this._tsmiDoseNotContains.Visible = false;
            this._tsmiDoseNotContains.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _tsmiBeginWith
            // 
            this._tsmiBeginWith.Name = "_tsmiBeginWith";
            this._tsmiBeginWith.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiBeginWith.Text = "Begin with";
            this._tsmiBeginWith.Visible = false;
            this._tsmiBeginWith.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _tsmiEndWith
            // 
            this._tsmiEndWith.Name = "_tsmiEndWith";
            this._tsmiEndWith.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiEndWith.Text = "End with";
            this._tsmiEndWith.Visible = false;
            this._tsmiEndWith.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _tsmiIsLike
            // 
            this._tsmiIsLike.Name = "_tsmiIsLike";
            this._tsmiIsLike.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiIsLike.Text = "Is like";
            this._tsmiIsLike.Visible = false;
            this._tsmiIsLike.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _tsmiIsNotLike
            // 
            this._tsmiIsNotLike.Name = "_tsmiIsNotLike";
            this._tsmiIsNotLike.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiIsNotLike.Text = "Is not like";
            this._tsmiIsNotLike.Visible = false;
            this._tsmiIsNotLike.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _tsmiIsBetween
            // 
            this._tsmiIsBetween.Name = "_tsmiIsBetween";
            this._tsmiIsBetween.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiIsBetween.Text = "Is between";
            this._tsmiIsBetween.Visible = false;
            this._tsmiIsBetween.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _tsmiIsNotBetween
            // 
            this._tsmiIsNotBetween.Name = "_tsmiIsNotBetween";
            this._tsmiIsNotBetween.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiIsNotBetween.Text = "Is not between";
            this._tsmiIsNotBetween.Visible = false;
            this._tsmiIsNotBetween.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _tsmiIsAnyOf
            // 
            this._tsmiIsAnyOf.Name = "_tsmiIsAnyOf";
            this._tsmiIsAnyOf.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiIsAnyOf.Text = "Is any of";
            this._tsmiIsAnyOf.Visible = false;
            this._tsmiIsAnyOf.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _tsmiIsNoneOf
            // 
            this._tsmiIsNoneOf.Name = "_tsmiIsNoneOf";
            this._tsmiIsNoneOf.Size = new global::System.Drawing.Size(189, 22);
            this._tsmiIsNoneOf.Text = "Is none of";
            this._tsmiIsNoneOf.Visible = false;
            this._tsmiIsNoneOf.Click += new global::System.EventHandler(this.OperatorClick);
            // 
            // _toolTipRemoveCondition
            // 
            this._toolTipRemoveCondition.AutoPopDelay = 0;
            this._toolTipRemoveCondition.InitialDelay = 500;
            this._toolTipRemoveCondition.ReshowDelay = 0;
            // 
            // FilterCondition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._flp);
            this.Margin = new global::System.Windows.Forms.Padding(0);
            this.Name = "FilterCondition";
            this.Size = new global::System.Drawing.Size(250, 21);
            this.Load += new EventHandler(FilterCondition_Load);
            this._flp.ResumeLayout(false);
            this._flp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._imgbtnRemove)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._imgbtnAccept)).EndInit();
            this._cmsOperators.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        //============================================
        #endregion // InitializeComponent
        //============================================

        /// <summary>
        /// Is user finish fill out condition.
        /// </summary>
        public event EventHandler ConditionCompleted;

        /// <summary>
        /// Container the context menus and tooltip register with; Dispose releases it.
        /// </summary>
        private IContainer components = null;

        #region Constructor

        /// <summary>
        /// InitializeComponent must run first, because Init writes icons, texts and tags onto the
        /// menu items it creates; docking to the top makes the control span the width of its
        /// parent.
        /// </summary>
        public FilterCondition()
        {
            InitializeComponent();
            this.Dock = DockStyle.Top;
            Init();
        }

        #endregion

        /// <summary>
        /// Read-only is checked only once, at Load, to hide the remove button; setting IsReadOnly
        /// after Load leaves the button visible.
        /// </summary>
        private void FilterCondition_Load(object sender, EventArgs e)
        {
            if (IsReadOnly)
                _imgbtnRemove.Visible = false;
        }

        /// <summary>
        /// Read when the link menus are opened and copied into each value editor when it is
        /// created, so an editor already built keeps the value it got then.
        /// </summary>
        private bool _IsReadonly = false;
        public bool IsReadOnly
        {
            get { return _IsReadonly; }
            set { _IsReadonly = value; }
        }

        /// <summary>
        /// Appends the text the current ConditionInfo generates for the given preview mode and
        /// returns the same builder for chaining; CurrentConditionInfo must already be set through
        /// ConditionInfoCollection or ChangeState.
        /// </summary>
        public override StringBuilder BuildCondition(StringBuilder sb, PreviewMode mode)
        {
            return sb.Append(CurrentConditionInfo.GenerateCondition(mode));
        }

        /// <summary>
        /// XML counterpart of BuildCondition, with the same requirement that a ConditionInfo has
        /// already been selected.
        /// </summary>
        public override StringBuilder BuildXmlCondition(StringBuilder sb)
        {
            return sb.Append(CurrentConditionInfo.GenerateXmlCondition());
        }

        /// <summary>
        /// False until a ConditionInfo has been selected; after that the ConditionInfo's own
        /// validity decides.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (CurrentConditionInfo == null)
                    return false;

                return CurrentConditionInfo.IsValid;
            }
        }

        /// <summary>
        /// Restores a saved state: picks the first ConditionInfo whose Operand.Value equals
        /// operand, parses the operator name ignoring case (for example "isbetween" gives
        /// OperatorType.IsBetween; an unknown name makes Enum.Parse throw ArgumentException),
        /// stores the values and rebuilds the UI.
        /// </summary>
        public void ChangeState(string operand, string operatorType, object[] values)
        {
            // If no operand value matches, the loop leaves the previous selection in place, so the
            // values and operator below are applied to it.
            foreach (ConditionInfo conditionInfo in ConditionInfoCollection)
            {
                if (conditionInfo.Operand.Value.Equals(operand))
                {
                    CurrentConditionInfo = conditionInfo;
                    break;
                }
            }

            // Values and operator are set before ChangeOperand because ChangeOperand only
            // substitutes a default operator when none is set, and InitOperandValue reads
            // SelectedValues to prefill the editor; unlike OperandClick, stored values are not
            // cleared here.
            CurrentConditionInfo.SelectedValues = values;
            CurrentConditionInfo.SelectedOperator = (OperatorType)Enum.Parse(typeof(OperatorType), operatorType, true);

            ChangeOperand();
        }

        /// <summary>
        /// Initializing local resources
        /// </summary>
        private void Init()
        {
            // Each operator item gets a localized caption, an icon and an OperatorType Tag;
            // OperatorClick casts that Tag back, so every item must have one.
            _tsmiEquals.Image = FilterIconHelper.GetEqualIcon();
            _tsmiEquals.Text = LocalizationRes.FilterClauseEquals;
            _tsmiEquals.Tag = OperatorType.Equal;

            _tsmiDoseNotEqual.Image = FilterIconHelper.GetNotEqualIcon();
            _tsmiDoseNotEqual.Text = LocalizationRes.FilterClauseDoseNotEqual;
            _tsmiDoseNotEqual.Tag = OperatorType.DoseNotEqual;

            _tsmiIsGreaterThan.Image = FilterIconHelper.GetGreaterThanIcon();
            _tsmiIsGreaterThan.Text = LocalizationRes.FilterClauseIsGreaterThan;
            _tsmiIsGreaterThan.Tag = OperatorType.IsGreaterThan;

            _tsmiIsGreaterThanOrEqual.Image = FilterIconHelper.GetGreaterThanOrEqualIcon();
            _tsmiIsGreaterThanOrEqual.Text = LocalizationRes.FilterClauseIsGreaterThanOrEqual;
            _tsmiIsGreaterThanOrEqual.Tag = OperatorType.IsGreaterThanOrEqual;

            _tsmiIsLessThan.Image = FilterIconHelper.GetLessThanIcon();
            _tsmiIsLessThan.Text = LocalizationRes.FilterClauseIsLessThan;
            _tsmiIsLessThan.Tag = OperatorType.IsLessThan;

            _tsmiIsLessThanOrEqual.Image = FilterIconHelper.GetLessThanOrEqualIcon();
            _tsmiIsLessThanOrEqual.Text = LocalizationRes.FilterClauseIsLessThanOrEqual;
            _tsmiIsLessThanOrEqual.Tag = OperatorType.IsLessThanOrEqual;

            _tsmiIsBlank.Image = FilterIconHelper.GetIsBlankIcon();
            _tsmiIsBlank.Text = LocalizationRes.FilterClauseIsBlank;
            _tsmiIsBlank.Tag = OperatorType.IsBlank;

            _tsmiIsNotBlank.Image = FilterIconHelper.GetIsNotBlankIcon();
            _tsmiIsNotBlank.Text = LocalizationRes.FilterClauseIsNotBlank;
            _tsmiIsNotBlank.Tag = OperatorType.IsNotBlank;

            _tsmiContains.Image = FilterIconHelper.GetContainsIcon();
            _tsmiContains.Text = LocalizationRes.FilterClauseContains;
            _tsmiContains.Tag = OperatorType.Contains;

            _tsmiDoseNotContains.Image = FilterIconHelper.GetDoseNotContainsIcon();
            _tsmiDoseNotContains.Text = LocalizationRes.FilterClauseDoseNotContain;
            _tsmiDoseNotContains.Tag = OperatorType.DoseNotContains;

            _tsmiBeginWith.Image = FilterIconHelper.GetBeginWithIcon();
            _tsmiBeginWith.Text = LocalizationRes.FilterClauseBeginsWith;
            _tsmiBeginWith.Tag = OperatorType.BeginsWith;

            _tsmiEndWith.Image = FilterIconHelper.GetEndWithIcon();
            _tsmiEndWith.Text = LocalizationRes.FilterClauseEndsWith;
            _tsmiEndWith.Tag = OperatorType.EndsWith;

            _tsmiIsLike.Image = FilterIconHelper.GetIsLikeIcon();
            _tsmiIsLike.Text = LocalizationRes.FilterClauseIsLike;
            _tsmiIsLike.Tag = OperatorType.IsLike;

            _tsmiIsNotLike.Image = FilterIconHelper.GetIsNotLikeIcon();
            _tsmiIsNotLike.Text = LocalizationRes.FilterClauseIsNotLike;
            _tsmiIsNotLike.Tag = OperatorType.IsNotLike;

            _tsmiIsBetween.Image = FilterIconHelper.GetIsBetweenIcon();
            _tsmiIsBetween.Text = LocalizationRes.FilterClauseIsBetween;
            _tsmiIsBetween.Tag = OperatorType.IsBetween;

            _tsmiIsNotBetween.Image = FilterIconHelper.GetIsNotBetweenIcon();
            _tsmiIsNotBetween.Text = LocalizationRes.FilterClauseIsNotBetween;
            _tsmiIsNotBetween.Tag = OperatorType.IsNotBetween;

            _tsmiIsAnyOf.Image = FilterIconHelper.GetIsAnyOfIcon();
            _tsmiIsAnyOf.Text = LocalizationRes.FilterClauseIsAnyOf;
            _tsmiIsAnyOf.Tag = OperatorType.IsAnyOf;

            _tsmiIsNoneOf.Image = FilterIconHelper.GetIsNoneOfIcon();
            _tsmiIsNoneOf.Text = LocalizationRes.FilterClauseIsNoneOf;
            _tsmiIsNoneOf.Tag = OperatorType.IsNoneOf;

            // Replaces the remove button's designer tooltip with the localized one; the accept
            // button keeps its designer tooltip.
            _toolTipRemoveCondition.SetToolTip(this._imgbtnRemove, LocalizationRes.ToolTip_RemoveCondition);

            // The operator link shows Equals until ChangeOperators sets the real selection.
            _lnkOperators.Text = LocalizationRes.FilterClauseEquals;
        }

        /// <summary>
        /// Backing field for the selected ConditionInfo; it stays null until
        /// ConditionInfoCollection yields at least one entry or ChangeState runs.
        /// </summary>
        private ConditionInfo _CurrentConditionInfo;
        /// <summary>
        /// Every menu and editor handler here dereferences this without a null check, so they rely
        /// on a ConditionInfo having been selected first.
        /// </summary>
        private ConditionInfo CurrentConditionInfo
        {
            get { return _CurrentConditionInfo; }
            set { _CurrentConditionInfo = value; }
        }

        /// <summary>
        /// Copies the delegate to a local before the null test so a handler removed between the
        /// test and the call cannot leave a null to invoke.
        /// </summary>
        private void InvokeConditionCompleted(EventArgs e)
        {
            EventHandler handler = this.ConditionCompleted;
            if (handler != null)
                handler(this, e);
        }

        #region Public Properties

        /// <summary>
        /// A positive depth shows the indent at 15 pixels per level, e.g. depth 2 gives 30; zero or
        /// a negative value leaves the panel's width and visibility as they were.
        /// </summary>
        protected override int Depth
        {
            get { return base.Depth; }
            set
            {
                if (value > 0)
                {
                    this._pnlIndent.Visible = true;
                    this._pnlIndent.Width = value * 15;
                }
                base.Depth = value;
            }
        }

        /// <summary>
        /// The setter adds one operand menu item per ConditionInfo, with the ConditionInfo in its
        /// Tag for OperandClick, then selects the first item and calls ChangeOperand; an empty
        /// collection adds nothing and leaves CurrentConditionInfo null, and a null one only
        /// updates the base.
        /// </summary>
        internal override IList<ConditionInfo> ConditionInfoCollection
        {
            get { return base.ConditionInfoCollection; }
            set
            {
                base.ConditionInfoCollection = value;
                if (ConditionInfoCollection != null)
                {
                    ToolStripMenuItem menuItem;
                    foreach (ConditionInfo conditionInfo in ConditionInfoCollection)
                    {
                        menuItem = new ToolStripMenuItem();
                        menuItem.Text = conditionInfo.Operand.Text;
                        menuItem.Tag = conditionInfo;
                        menuItem.Click += new EventHandler(OperandClick);
                        _cmsOperands.Items.Add(menuItem);
                    }
                    // The ConditionInfo objects are the ones from the collection, so any selected
                    // values and operator they already carry appear in the UI.
                    if (_cmsOperands.Items.Count > 0)
                    {
                        CurrentConditionInfo = (ConditionInfo)_cmsOperands.Items[0].Tag;
                        ChangeOperand();
                    }
                }
            }
        }

        #endregion

        #region Control Events 

        /// <summary>
        /// Hands this node to the inherited RemoveFilter.
        /// </summary>
        private void _imgbtnRemove_Click(object sender, EventArgs e)
        {
            RemoveFilter(this);
        }

        private void _imgbtnAccept_Click(object sender, EventArgs e)
        {
        }

        #endregion

        #region Filter management

        /// <summary>
        /// Opens the operand menu just under the link, only for a left click and only when not
        /// read-only; in right-to-left layout the menu's x offset is the link width minus 2 instead
        /// of 2, so it hangs from the right edge.
        /// </summary>
        private void _lnkOperands_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!IsReadOnly)
                if (e.Button == MouseButtons.Left)
                {
                    if (RightToLeft == RightToLeft.No)
                    {
                        // The y offset is the link's Bounds.Bottom minus 3; with the designer
                        // location (y 3) and height 13, that is 16 - 3 = 13.
                        _cmsOperands.Show(_lnkOperands, 2, this._lnkOperands.Bounds.Bottom - 3);
                    }
                    else
                    {
                        _cmsOperands.Show(_lnkOperands, this._lnkOperands.Width - 2, this._lnkOperands.Bounds.Bottom - 3);
                    }
                }
        }

        /// <summary>
        /// Switching operands clears the chosen ConditionInfo's stored values, but not its
        /// SelectedOperator, so returning to an operand restores the operator it last had.
        /// </summary>
        private void OperandClick(object sender, EventArgs e)
        {
            CurrentConditionInfo = (ConditionInfo)((ToolStripMenuItem)sender).Tag;
            CurrentConditionInfo.ClearSelectedValues();
            ChangeOperand();
        }

        /// <summary>
        /// Sets the operand link text and, when the ConditionInfo lists operators, rebuilds the
        /// operator menu and the value editor; with a null Operators list the previous operator
        /// menu and editor stay as they are.
        /// </summary>
        private void ChangeOperand()
        {
            this._lnkOperands.Text = CurrentConditionInfo.Operand.Text;

            if (CurrentConditionInfo.Operators != null)
            {
                // Every item is hidden first so the loop below leaves visible exactly the
                // operators this operand lists, whatever the previous operand allowed.
                this._tsmiEquals.Visible = false;
                this._tsmiDoseNotEqual.Visible = false;
                this._tsmiIsGreaterThan.Visible = false;
                this._tsmiIsGreaterThanOrEqual.Visible = false;
                this._tsmiIsLessThan.Visible = false;
                this._tsmiIsLessThanOrEqual.Visible = false;
                this._tsmiContains.Visible = false;
                this._tsmiDoseNotContains.Visible = false;
                this._tsmiBeginWith.Visible = false;
                this._tsmiEndWith.Visible = false;
                this._tsmiIsLike.Visible = false;
                this._tsmiIsNotLike.Visible = false;
                this._tsmiIsBlank.Visible = false;
                this._tsmiIsNotBlank.Visible = false;
                this._tsmiIsBetween.Visible = false;
                this._tsmiIsNotBetween.Visible = false;
                this._tsmiIsAnyOf.Visible = false;
                this._tsmiIsNoneOf.Visible = false;

                foreach (OperatorType operatorType in CurrentConditionInfo.Operators)
                {
                    switch (operatorType)
                    {
                        case OperatorType.Equal:
                            this._tsmiEquals.Visible = true;
                            break;
                        case OperatorType.DoseNotEqual:
                            this._tsmiDoseNotEqual.Visible = true;
                            break;
                        case OperatorType.IsGreaterThan:
                            this._tsmiIsGreaterThan.Visible = true;
                            break;
                        case OperatorType.IsGreaterThanOrEqual:
                            this._tsmiIsGreaterThanOrEqual.Visible = true;
                            break;
                        case OperatorType.IsLessThan:
                            this._tsmiIsLessThan.Visible = true;
                            break;
                        case OperatorType.IsLessThanOrEqual:
                            this._tsmiIsLessThanOrEqual.Visible = true;
                            break;
                        case OperatorType.Contains:
                            this._tsmiContains.Visible = true;
                            break;
                        case OperatorType.DoseNotContains:
                            this._tsmiDoseNotContains.Visible = true;
                            break;
                        case OperatorType.BeginsWith:
                            this._tsmiBeginWith.Visible = true;
                            break;
                        case OperatorType.EndsWith:
                            this._tsmiEndWith.Visible = true;
                            break;
                        case OperatorType.IsLike:
                            this._tsmiIsLike.Visible = true;
                            break;
                        case OperatorType.IsNotLike:
                            this._tsmiIsNotLike.Visible = true;
                            break;
                        case OperatorType.IsBlank:
                            this._tsmiIsBlank.Visible = true;
                            break;
                        case OperatorType.IsNotBlank:
                            this._tsmiIsNotBlank.Visible = true;
                            break;
                        case OperatorType.IsBetween:
                            this._tsmiIsBetween.Visible = true;
                            break;
                        case OperatorType.IsNotBetween:
                            this._tsmiIsNotBetween.Visible = true;
                            break;
                        case OperatorType.IsAnyOf:
                            this._tsmiIsAnyOf.Visible = true;
                            break;
                        case OperatorType.IsNoneOf:
                            this._tsmiIsNoneOf.Visible = true;
                            break;
                    }
                }

                // With no operator chosen yet, the first listed operator becomes the default; an
                // empty Operators list would make this index throw.
                if (CurrentConditionInfo.SelectedOperator == OperatorType.NoOperator)
                {
                    CurrentConditionInfo.SelectedOperator = CurrentConditionInfo.Operators[0];
                }

                // Must follow the default above because ChangeOperators throws for NoOperator.
                ChangeOperators();
            }
        }

        /// <summary>
        /// Same placement rules as the operand link: left click only, not when read-only, and
        /// right-aligned in right-to-left layout.
        /// </summary>
        private void _lnkOperators_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!IsReadOnly)
                if (e.Button == MouseButtons.Left)
                {
                    if (RightToLeft == RightToLeft.No)
                    {
                        _cmsOperators.Show(_lnkOperators, 2, this._lnkOperators.Bounds.Bottom - 3);
                    }
                    else
                    {
                        _cmsOperators.Show(_lnkOperators, this._lnkOperators.Width - 2, this._lnkOperators.Bounds.Bottom - 3);
                    }
                }
        }

        /// <summary>
        /// The item's Tag was set to its OperatorType in Init; the stored values are kept, so the
        /// new editor is prefilled when the ConditionInfo still reports itself valid.
        /// </summary>
        private void OperatorClick(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;

            CurrentConditionInfo.SelectedOperator = (OperatorType)item.Tag;

            ChangeOperators();
        }

        /// <summary>
        /// Maps the selected operator to its localized caption; NoOperator or any value outside the
        /// listed cases throws ArgumentOutOfRangeException, so an operator must already be chosen.
        /// </summary>
        private void ChangeOperators()
        {
            switch (CurrentConditionInfo.SelectedOperator)
            {
                case OperatorType.NoOperator:
                    throw new ArgumentOutOfRangeException();
                case OperatorType.Equal:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseEquals;
                    break;
                case OperatorType.DoseNotEqual:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseDoseNotEqual;
                    break;
                case OperatorType.IsGreaterThan:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseIsGreaterThan;
                    break;
                case OperatorType.IsGreaterThanOrEqual:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseIsGreaterThanOrEqual;
                    break;
                case OperatorType.IsLessThan:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseIsLessThan;
                    break;
                case OperatorType.IsLessThanOrEqual:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseIsLessThanOrEqual;
                    break;
                case OperatorType.Contains:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseContains;
                    break;
                case OperatorType.DoseNotContains:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseDoseNotContain;
                    break;
                case OperatorType.BeginsWith:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseBeginsWith;
                    break;
                case OperatorType.EndsWith:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseEndsWith;
                    break;
                case OperatorType.IsLike:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseIsLike;
                    break;
                case OperatorType.IsNotLike:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseIsNotLike;
                    break;
                case OperatorType.IsBlank:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseIsBlank;
                    break;
                case OperatorType.IsNotBlank:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseIsNotBlank;
                    break;
                case OperatorType.IsBetween:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseIsBetween;
                    break;
                case OperatorType.IsNotBetween:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseIsNotBetween;
                    break;
                case OperatorType.IsAnyOf:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseIsAnyOf;
                    break;
                case OperatorType.IsNoneOf:
                    this._lnkOperators.Text = LocalizationRes.FilterClauseIsNoneOf;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // The link's Tag keeps the operator enum alongside its displayed text.
            this._lnkOperators.Tag = CurrentConditionInfo.SelectedOperator;

            // Rebuilds the value editor every time, even when the same operator is chosen again.
            InitOperandValue(CurrentConditionInfo.SelectedOperator);
        }

        /// <summary>
        /// Create controls for edit comparison values.
        /// </summary>
        /// <param name="type">Type of comparison.</param>
        private void InitOperandValue(OperatorType type)
        {
            // Removes the previous editor before a new one is added, so the panel never holds two.
            this._pnlValue.Controls.Clear();

            switch (type)
            {
                // Single-value comparisons share one EditableLink, typed by the ConditionInfo's
                // DataType and offered its ConditionValues as choices.
                case OperatorType.Equal:
                case OperatorType.DoseNotEqual:
                case OperatorType.IsGreaterThan:
                case OperatorType.IsGreaterThanOrEqual:
                case OperatorType.IsLessThan:
                case OperatorType.IsLessThanOrEqual:
                case OperatorType.Contains:
                case OperatorType.DoseNotContains:
                case OperatorType.BeginsWith:
                case OperatorType.EndsWith:
                case OperatorType.IsLike:
                case OperatorType.IsNotLike:
                    EditableLink editableLink = new EditableLink();
                    editableLink.VisualType = CurrentConditionInfo.DataType;
                    editableLink.IsReadOnly = IsReadOnly;
                    editableLink.ValueChanged += new EditableLinkValueChanged(ConditionValueChanged);
                    editableLink.ValueEditing += new EventHandler(ConditionValueValueEditing);
                    editableLink.ValueEdited += new EventHandler(ConditionValueValueEdited);
                    editableLink.Items = CurrentConditionInfo.ConditionValues;

                    // Prefills only when the ConditionInfo is valid, showing a ListItem's Text for
                    // list choices and ToString otherwise, e.g. a stored 5 shows "5".
                    if (CurrentConditionInfo.IsValid)
                    {
                        ListItem item = CurrentConditionInfo.SelectedValues[0] as ListItem;

                        if (item == null)
                            editableLink.Text = CurrentConditionInfo.SelectedValues[0].ToString();
                        else
                            editableLink.Text = item.Text;
                    }

                    this._pnlValue.Controls.Add(editableLink);
                    break;
                // Range operators use a BetweenEditableLink fed the whole stored values array,
                // which the cast expects to be an object[].
                case OperatorType.IsBetween:
                case OperatorType.IsNotBetween:
                    BetweenEditableLink betweenEditableLink = new BetweenEditableLink();
                    betweenEditableLink.VisualType = CurrentConditionInfo.DataType;
                    betweenEditableLink.IsReadOnly = IsReadOnly;
                    betweenEditableLink.ValueChanged += new EditableLinkValueChanged(ConditionValueChanged);
                    betweenEditableLink.ValueEditing += new EventHandler(ConditionValueValueEditing);
                    betweenEditableLink.ValueEdited += new EventHandler(ConditionValueValueEdited);
                    betweenEditableLink.Items = CurrentConditionInfo.ConditionValues;

                    if (CurrentConditionInfo.IsValid)
                        betweenEditableLink.Values = (object[])CurrentConditionInfo.SelectedValues;

                    this._pnlValue.Controls.Add(betweenEditableLink);
                    break;
                // Set operators use a MultipleEditableLink, prefilled the same way as the range
                // editor.
                case OperatorType.IsAnyOf:
                case OperatorType.IsNoneOf:
                    MultipleEditableLink multipleEditableLink = new MultipleEditableLink();
                    multipleEditableLink.VisualType = CurrentConditionInfo.DataType;
                    multipleEditableLink.IsReadOnly = IsReadOnly;
                    multipleEditableLink.ValueChanged += new EditableLinkValueChanged(ConditionValueChanged);
                    multipleEditableLink.ValueEditing += new EventHandler(ConditionValueValueEditing);
                    multipleEditableLink.ValueEdited += new EventHandler(ConditionValueValueEdited);
                    multipleEditableLink.Items = CurrentConditionInfo.ConditionValues;

                    if (CurrentConditionInfo.IsValid)
                        multipleEditableLink.Values = (object[])CurrentConditionInfo.SelectedValues;

                    this._pnlValue.Controls.Add(multipleEditableLink);
                    break;
                // Blank checks take no value, so the panel is left empty.
                case OperatorType.IsBlank:
                case OperatorType.IsNotBlank:
                    this._pnlValue.Controls.Clear();
                    break;
            }
        }

        /// <summary>
        /// A null selection from an editor is ignored; any other selection is stored and raises
        /// ConditionCompleted, which fires again on every later change.
        /// </summary>
        private void ConditionValueChanged(object sender, EditableLinkEventArgs e)
        {
            if (e.SelectedValues != null)
            {
                CurrentConditionInfo.SelectedValues = e.SelectedValues;
                InvokeConditionCompleted(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The accept button is shown only while an editor is in edit mode.
        /// </summary>
        private void ConditionValueValueEditing(object sender, EventArgs e)
        {
            this._imgbtnAccept.Visible = true;
        }

        /// <summary>
        /// Hides the accept button again once editing ends.
        /// </summary>
        private void ConditionValueValueEdited(object sender, EventArgs e)
        {
            this._imgbtnAccept.Visible = false;
        }

        #endregion
    }
}
