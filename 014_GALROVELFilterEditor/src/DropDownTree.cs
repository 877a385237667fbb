/*
 * A tree view used as the editing surface of a drop-down. Selecting a node raises ValueChanged
 * with that node. A double-click on a node, Return or Escape raise FinishEditing to end the edit.
 * Return passes the current selection and Escape passes null, so a listener can tell a confirmed
 * choice from a cancel.
 */
#region

using System;
using System.Windows.Forms;
using GALROVEL.FilterEditor.Library.DropDownPanelLibrary;

#endregion

namespace GALROVEL.FilterEditor
{
    internal class DropDownTree : TreeView, IDropDownAware
    {
        #region IDropDownAware Members

        public event DropDownValueChangedEventHandler FinishEditing;
        public event DropDownValueChangedEventHandler ValueChanged;

        public object Value
        {
            get { return SelectedNode; }
            // The setter ignores any value that is not a DropDownNode, including null, so the
            // current selection stays as it was.
            set { if (value is DropDownNode) SelectedNode = value as DropDownNode; }
        }

        #endregion


        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);

            if (ValueChanged != null)
            {
                ValueChanged(this, new DropDownValueChangedEventArgs(e.Node));
            }
        }


        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);

            // The cursor position is read when the event fires and mapped to client coordinates,
            // so a double-click over empty space finds no node and raises nothing.
            TreeNode node = HitTest(PointToClient(Cursor.Position)).Node;

            if (FinishEditing != null)
            {
                if (node != null)
                {
                    FinishEditing(this, new DropDownValueChangedEventArgs(node));
                }
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (FinishEditing != null)
            {
                switch (e.KeyCode)
                {
                    case Keys.Return:
                        FinishEditing(this, new DropDownValueChangedEventArgs(Value));
                        break;
                    case Keys.Escape:
                        FinishEditing(this, new DropDownValueChangedEventArgs(null));
                        break;
                }
            }
        }
    }
}
