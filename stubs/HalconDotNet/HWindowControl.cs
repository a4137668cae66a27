// Stand-in for HALCON's HWindowControl (MVTec HALCON's .NET library is not to be had here): a
// WinForms control that shows what DispObj and the text operators send to it, scaled from the
// image part set by SetPart, and lets the user drag a rectangle or circle for DrawRectangle1/DrawCircle.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace HalconDotNet
{
    public class HWindowControl : UserControl
    {
        static readonly Dictionary<long, HWindowControl> Windows = new Dictionary<long, HWindowControl>();
        static long nextId = 1000;

        readonly long id;
        readonly object sync = new object();
        Bitmap canvas = new Bitmap(1, 1);
        internal Color Pen = Color.White;
        internal bool Fill = true;
        internal float LineWidth = 1;
        internal double PR1, PC1, PR2 = 479, PC2 = 639;
        internal double TRow, TCol;

        // drawing by the user: kind 'r' rectangle, 'c' circle; points in image coordinates (X column, Y row)
        char drawKind;
        bool drawDone, dragging;
        PointF drawStart, drawNow;

        public HWindowControl()
        {
            lock (Windows) { id = nextId++; Windows[id] = this; }
            BackColor = Color.Black;
            DoubleBuffered = true;
        }

        public HTuple HalconID { get { return new HTuple(id); } }

        internal static HWindowControl Get(HTuple handle)
        {
            HWindowControl w;
            lock (Windows)
                if (handle == null || handle.Length != 1 || !Windows.TryGetValue(handle.L(0), out w))
                    throw new HalconException("no such window");
            return w;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            lock (sync) { canvas.Dispose(); canvas = new Bitmap(Math.Max(1, ClientSize.Width), Math.Max(1, ClientSize.Height)); }
        }

        internal float X(double col) { return (float)((col - PC1 + 0.5) * canvas.Width / (PC2 - PC1 + 1)); }
        internal float Y(double row) { return (float)((row - PR1 + 0.5) * canvas.Height / (PR2 - PR1 + 1)); }
        double Col(float x) { return PC1 + x * (PC2 - PC1 + 1) / Math.Max(1, ClientSize.Width) - 0.5; }
        double Row(float y) { return PR1 + y * (PR2 - PR1 + 1) / Math.Max(1, ClientSize.Height) - 0.5; }

        internal int CanvasWidth { get { return canvas.Width; } }
        internal int CanvasHeight { get { return canvas.Height; } }

        void Changed()
        {
            if (IsHandleCreated) BeginInvoke((Action)Invalidate);
        }

        internal void Paint(Action<Graphics> draw)
        {
            lock (sync)
                using (Graphics g = Graphics.FromImage(canvas))
                    draw(g);
            Changed();
        }

        /// <summary>An image clears the window and is drawn scaled from the part.</summary>
        internal void ShowImage(Img img)
        {
            lock (sync)
            {
                int w = canvas.Width, h = canvas.Height;
                int[] px = new int[w * h];
                for (int y = 0; y < h; y++)
                {
                    int r = (int)Math.Floor(PR1 + (y + 0.5) * (PR2 - PR1 + 1) / h);
                    for (int x = 0; x < w; x++)
                    {
                        int c = (int)Math.Floor(PC1 + (x + 0.5) * (PC2 - PC1 + 1) / w);
                        int g = r >= 0 && r < img.H && c >= 0 && c < img.W ? img[r, c] : 0;
                        px[y * w + x] = unchecked((int)0xFF000000) | g << 16 | g << 8 | g;
                    }
                }
                BitmapData d = canvas.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                for (int y = 0; y < h; y++) Marshal.Copy(px, y * w, d.Scan0 + y * d.Stride, w);
                canvas.UnlockBits(d);
            }
            Changed();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            lock (sync) e.Graphics.DrawImageUnscaled(canvas, 0, 0);
            if (dragging)
                using (var p = new Pen(Color.Cyan))
                {
                    float x0 = X(drawStart.X), y0 = Y(drawStart.Y), x1 = X(drawNow.X), y1 = Y(drawNow.Y);
                    if (drawKind == 'r') e.Graphics.DrawRectangle(p, Math.Min(x0, x1), Math.Min(y0, y1), Math.Abs(x1 - x0), Math.Abs(y1 - y0));
                    else
                    {
                        float rx = (float)Math.Sqrt((x1 - x0) * (x1 - x0) + (y1 - y0) * (y1 - y0));
                        e.Graphics.DrawEllipse(p, x0 - rx, y0 - rx, 2 * rx, 2 * rx);
                    }
                }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (drawKind == 0 || e.Button != MouseButtons.Left) return;
            drawStart = drawNow = new PointF((float)Col(e.X), (float)Row(e.Y));
            dragging = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!dragging) return;
            drawNow = new PointF((float)Col(e.X), (float)Row(e.Y));
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!dragging || e.Button != MouseButtons.Left) return;
            drawNow = new PointF((float)Col(e.X), (float)Row(e.Y));
            dragging = false;
            // Drawing ends when the left button is released here. In HALCON, draw_rectangle1 and
            // draw_circle let the shape be adjusted and finish on a right-button click.
            drawDone = true;
            Invalidate();
        }

        /// <summary>Waits until the user has dragged with the left button; start and end point in image coordinates (X column, Y row).</summary>
        internal void Drag(char kind, out PointF start, out PointF end)
        {
            drawDone = false;
            drawKind = kind;
            while (!drawDone)
            {
                if (!InvokeRequired) Application.DoEvents();
                Thread.Sleep(10);
            }
            drawKind = (char)0;
            start = drawStart; end = drawNow;
        }
    }
}
