/*
 * A Panel that draws a shape with elliptical corners sized by ShapePadding and with sides bent
 * inward or outward by the pincushion amounts. The shape is filled with its own BackColor and can
 * have a border. The window Region is clipped to a copy of the shape that is slightly larger. The
 * base background is forced to transparent. With VerboseAntiAliase on, the parent is rendered into
 * a bitmap and painted behind the shape. Paths are computed again, and the cached brush is
 * cleared, on resize and on changes to padding or pincushion.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace Galrovel.Common.WindowsControls
{
    [DesignerCategory("UserControl")]
    public class ShapedContainer : Panel
    {
        /// <summary>
        /// Bitmap the size of the primary screen that receives the parent's rendering.
        /// </summary>
        private Bitmap bmp;
        private Brush brush;
        /// <summary>
        /// path is the drawn shape offset by Margin, and path2 is a slightly larger copy used for
        /// the window Region.
        /// </summary>
        private GraphicsPath path;
        private GraphicsPath path2;
        private bool verboseAntiAliase;
        /// <summary>
        /// Set while Parent.DrawToBitmap runs, because that also repaints this control; the nested
        /// paint then returns early instead of recursing.
        /// </summary>
        private bool isDrawingOnBitmap = false;

        private Color backColor;

        private Color borderColor = Color.Black;

        private float verticalPincushion;
        private float horizontalPincushion;
        
        private Padding shapePadding = new Padding(0);
        private int borderWidth;
        /// <summary>
        /// Shifts the border half a pixel sideways (mirrored for right-to-left) and 0.2 up; applied
        /// only to borders wider than 1.
        /// </summary>
        Matrix m = new Matrix();        
        private IContainer components = null;

        public ShapedContainer()
        {            
            InitializeComponent();

            DoubleBuffered = true;
            // The base background stays transparent, and the shape is filled from the hiding
            // BackColor property instead.
            base.BackColor = Color.Transparent;
            Resize += new EventHandler(ShapedContainer_Resize);

            this.BackColorChanged += new EventHandler(ShapedContainer_BackColorChanged);
            UpdateBorderTransformMatrix();
        }

        [DefaultValue(typeof(Color), "Black")]
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
                Invalidate();
            }
        }

        [DefaultValue(0)]
        public int BorderWidth
        {
            get { return borderWidth; }
            set
            {
                borderWidth = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Hides Control.BackColor so that the value only colors the shape; raising
        /// BackColorChanged triggers a repaint through the handler.
        /// </summary>
        public new Color BackColor
        {
            get { return backColor; }
            set
            {
                backColor = value;
                OnBackColorChanged(EventArgs.Empty);                
            }
        }

        [DefaultValue(false)]
        public bool VerboseAntiAliase
        {
            get { return verboseAntiAliase; }
            set
            {
                verboseAntiAliase = value;
                // The bitmap is sized to the primary screen; turning the option off only drops the
                // reference.
                if (value && bmp == null)
                    bmp = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
                if (!value && bmp != null) bmp = null;
            }
        }
        [DefaultValue(0)]
        public float HorizontalPincushion
        {
            get
            {
                return horizontalPincushion;
            }
            set
            {
                // Equal values return early so the paths are not rebuilt needlessly.
                if (horizontalPincushion == value) return;

                horizontalPincushion = value;
                RefreshRegion();
                Invalidate();
            }
        }

        [DefaultValue(0)]
        public float VerticalPincushion
        {
            get { return verticalPincushion; }
            set
            {
                if(verticalPincushion == value) return;

                verticalPincushion = value;
                RefreshRegion();
                Invalidate();
            }
        }
        [DefaultValue(typeof(Padding), "0;0;0;0")]
        public Padding ShapePadding
        {
            get { return shapePadding; }
            set
            {
                if (shapePadding.Equals(value)) return;
                shapePadding = value;
                ShapePaddingChanged();
            }
        }

        public Region ShapeRegion
        {
            get
            {
                // Built lazily on first use; each call returns a new Region.
                if (path == null) CalculatePaths();
                return new Region(path);
            }
        }

        private void ShapePaddingChanged()
        {     
            RefreshRegion();
         
            Invalidate();
        }
        private void UpdateBorderTransformMatrix()
        {
            m.Reset();
            if (RightToLeft == RightToLeft.Yes)
                m.Translate(-0.5f, -0.2f);
            else
                m.Translate(0.5f, -0.2f);
                
        }
        private void CalculatePaths()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            path = new GraphicsPath();
            RectangleF tl;
            RectangleF tr;
            RectangleF bl;
            RectangleF br;
            PointF[] top;
            PointF[] bottom;
            PointF[] left;
            PointF[] right;
            
            int shapePaddingLeft = shapePadding.Left;
            int shapePaddingRight = shapePadding.Right;
            int shapePaddingBottom = shapePadding.Bottom;
            int shapePaddingTop = shapePadding.Top;
            float h,w;

            // The shape uses the size minus Margin and is later moved by Margin.Left and
            // Margin.Top; for example, 356 wide with margins of 3 gives w = 350.
            h = Height - Margin.Vertical;
            w=Width - Margin.Horizontal;
            // Corner boxes are twice the padding, so the arcs are quarter ellipses with radii
            // equal to the padding; Left 10 and Top 6 give a 20 by 12 box.
            tl = new RectangleF(0, 0, 2 * shapePaddingLeft, 2 * shapePaddingTop);
            tr = new RectangleF(w - 2 * shapePaddingRight, 0,
                                2 * shapePaddingRight, 2 * shapePaddingTop);
            bl = new RectangleF(0, h - 2 * shapePaddingBottom,
                                2 * shapePaddingLeft,
                                2 * shapePaddingBottom);
            br = new RectangleF(w - 2 * shapePaddingRight,
                                h - 2 * shapePaddingBottom,
                                2 * shapePaddingRight, 2 * shapePaddingBottom);

            // Each side is a curve through its two corner ends and a midpoint pulled inward by the
            // pincushion amount; the top midpoint is at y = verticalPincushion and the bottom at h
            // - verticalPincushion, so negative values bow outward.
            top = new [] { new PointF(shapePaddingLeft, 0),
                                        new PointF(w / 2, verticalPincushion),
                                        new PointF(w - shapePaddingRight, 0) };

            right = new[] { new PointF(w, shapePaddingTop),
                                         new PointF(w - horizontalPincushion, h / 2),
                                         new PointF(w, h - shapePaddingBottom)};

            bottom = new[] { new PointF(w - shapePaddingRight, h), 
                                         new PointF(w / 2, h - verticalPincushion),
                                         new PointF(shapePaddingLeft,h)};

            left = new[] { new PointF(0, h - shapePaddingBottom),
                                        new PointF(horizontalPincushion, h / 2),
                                        new PointF(0, shapePaddingTop)};

            // A corner with zero padding has no arc, and the neighbouring curves meet at the
            // corner point.
            if (tl.Width != 0 && tl.Height != 0)
                path.AddArc(tl, 180, 90);
            // Segments are added clockwise, starting at the top-left arc, and CloseFigure joins
            // the left curve back to the start.
            path.AddCurve(top);
            if (tr.Width != 0 && tr.Height != 0)
                path.AddArc(tr, -90, 90);
            path.AddCurve(right);
            if (br.Width != 0 && br.Height != 0)
                path.AddArc(br, 0, 90);
            path.AddCurve(bottom);

            if (bl.Width != 0 && bl.Height != 0)
                path.AddArc(bl, 90, 90);
            path.AddCurve(left);
            path.CloseFigure();
            Matrix m = new Matrix();
            m.Translate(Margin.Left, Margin.Top);
            path.Transform(m);

            // path2 is scaled about (w/2, h/2) by (w+2)/w and (h+2)/h; with w = 350 the half-width
            // grows from 175 to 176, so about one extra pixel on each side keeps edge pixels
            // inside the Region.
            path2 = (GraphicsPath)path.Clone();
            m.Reset();
            m.Translate(-(w) / 2, -(h) / 2);
            m.Scale((w + 2) / w, (h + 2 )/ h, MatrixOrder.Append);
            
            m.Translate(w / 2, h / 2, MatrixOrder.Append);
            path2.Transform(m);
        }

        private void RefreshRegion()
        {
            // Clearing the brush makes the next paint take a new snapshot of the parent.
            brush = null;
            CalculatePaths();
            Region = new System.Drawing.Region(path2);
        }

        private void ShapedContainer_Resize(object sender, EventArgs e)
        {
            RefreshRegion();
        }

        private void ShapedContainer_BackColorChanged(object sender, EventArgs e)
        {            
            Invalidate();            
        }
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            UpdateBorderTransformMatrix();
            base.OnRightToLeftChanged(e);
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // On first paint, the paths, the optional bitmap and the Region are created.
            if (path == null)
            {
                CalculatePaths();

                if (verboseAntiAliase)
                    bmp =
                        new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);

                Region = new System.Drawing.Region(path2);
            }
            if (isDrawingOnBitmap) return;
            
            if (DesignMode && path2 == null)
                CalculatePaths();
            // A new parent snapshot is taken and painted only when no brush is cached; otherwise
            // nothing is drawn behind the shape.
            if (!DesignMode && Parent != null && verboseAntiAliase)
            {
                if (brush == null)
                {
                    // Half the difference between the parent's width and client width, used as the
                    // side frame thickness; for example, 816 and 800 give 8.
                    int top = (Parent.Width - Parent.ClientRectangle.Width)/
                         2;

                    isDrawingOnBitmap = true;
                    Parent.DrawToBitmap(bmp, Parent.ClientRectangle);
                    isDrawingOnBitmap = false;
                    TextureBrush tb =
                        new TextureBrush(bmp);
                    // Shifts the texture so the part of the parent's bitmap under this control
                    // starts at its origin; the vertical offset also removes the parent's top
                    // frame, for example 839 minus 800 minus 8 gives 31.
                    tb.TranslateTransform(-1*Left - top,
                                     -1*Top -
                                     (Parent.Height - Parent.ClientRectangle.Height - top));
                    brush = tb;
                    e.Graphics.FillRectangle(brush, ClientRectangle);

                }
            }
            else  base.OnPaintBackground(e);

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;            
            e.Graphics.FillPath(new SolidBrush(BackColor), path);
            if(borderWidth!=0)
            {                                
                Pen p = new Pen(new SolidBrush(borderColor));
                p.Alignment = PenAlignment.Center;
                p.Width = borderWidth;

                // Because path is transformed in place, m is inverted after drawing to move the
                // path back and inverted again to restore m.
                if (borderWidth > 1)
                {
                    path.Transform(m);
                    e.Graphics.DrawPath(p, path);
                    m.Invert();
                    path.Transform(m);
                    m.Invert();
                }else
                    e.Graphics.DrawPath(p, path);
            } 
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "ShapedContainer";
            this.Size = new System.Drawing.Size(356, 158);
            this.ResumeLayout(false);
        }
    }
}
