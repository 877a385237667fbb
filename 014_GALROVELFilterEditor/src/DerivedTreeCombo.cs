using GALROVEL.FilterEditor.Library.DropDownPanelLibrary;
using System.ComponentModel;
using System.Windows.Forms;

namespace GALROVEL.FilterEditor
{
    /// <summary>
    /// Drop-down panel whose content is always a DropDownTree.
    /// </summary>
    internal class DerivedTreeCombo : DropDownPanel
    {
        public DerivedTreeCombo()
        {
            // Assigns through base because the new DropDownControl property below has no setter.
            base.DropDownControl = new DropDownTree();
            this.DropDownControl.BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Gets the control displayed as the dropped down content.
        /// </summary>
        /// <value>A <see cref="TreeView"/> object.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DropDownTree DropDownControl => base.DropDownControl != null ? base.DropDownControl as DropDownTree : null;

        /// <summary>
        /// Gets or sets the selected node in the tree view bound to this <see cref="DerivedTreeCombo"/> control.
        /// </summary>
        /// <value>A <see cref="DropDownNode"/> object.</value>
        public new DropDownNode Value
        {
            set
            {
                base.Value = value;
            }

            get
            {
                // Yields null when there is no drop-down or its value is not a DropDownNode.
                return DropDownControl != null ? DropDownControl.Value as DropDownNode : null;
            }
        }
    }
}
