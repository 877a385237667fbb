using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// A picture that acts as a button: it shows NormalImage, HoverImage while the mouse is over
    /// it and DownImage while it is pressed (each falls back to the previous one when not set).
    /// </summary>
    public class ImageButton : PictureBox, IButtonControl
    {
        private Image _normalImage;
        private Image _hoverImage;
        private Image _downImage;
        private bool _hover;

        public Image NormalImage
        {
            get { return _normalImage; }
            set { _normalImage = value; if (!_hover) Image = value; }
        }

        public Image HoverImage
        {
            get { return _hoverImage; }
            set { _hoverImage = value; }
        }

        public Image DownImage
        {
            get { return _downImage; }
            set { _downImage = value; }
        }

        public DialogResult DialogResult { get; set; }

        public void NotifyDefault(bool value)
        {
        }

        public void PerformClick()
        {
            OnClick(EventArgs.Empty);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _hover = true;
            Image = HoverImage ?? NormalImage;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _hover = false;
            Image = NormalImage;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Image = DownImage ?? HoverImage ?? NormalImage;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Image = _hover ? HoverImage ?? NormalImage : NormalImage;
            base.OnMouseUp(e);
        }
    }
}
