/*
 * Tree node that pairs a fixed long id with its display text; each constructor forwards text,
 * images and children to TreeNode and stores the id.
 */
namespace GALROVEL.FilterEditor
{
    using System.Windows.Forms;
    using Library.DropDownPanelLibrary;

    class DropDownNode : TreeNode, ILookupItem<long>
    {
        private readonly long _id;

        /// <summary>
        /// The id stays 0 here.
        /// </summary>
        public DropDownNode()
        {
            
        }

        public DropDownNode(long id, string text)
            : base(text)
        {
            _id = id;
        }

        public DropDownNode(long id, string text, DropDownNode[] children)
            : base(text, children)
        {
            _id = id;
        }

        public DropDownNode(long id, string text, int imageIndex, int selectedImageIndex)
            : base(text, imageIndex, selectedImageIndex)
        {
            _id = id;
        }

        public DropDownNode(long id, string text, int imageIndex, int selectedImageIndex, DropDownNode[] children)
            : base(text, imageIndex, selectedImageIndex, children)
        {
            _id = id;
        }

        public long Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Hides TreeNode.Text with a getter only, so the text is read-only through a DropDownNode
        /// reference.
        /// </summary>
        public new string Text
        {
            get { return base.Text; }
        }

        /// <summary>
        /// Returns just the node text.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
