// Stand-in for HALCON's HOperatorSet (MVTec HALCON's .NET library is not to be had here): the
// operators DALSAREX calls, computed on the given pixels. This part: objects and the window.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        static readonly Dictionary<string, Color> Colors = new Dictionary<string, Color>
        {
            { "red", Color.Red }, { "green", Color.Lime }, { "blue", Color.Blue }, { "black", Color.Black },
            { "white", Color.White }, { "yellow", Color.Yellow }, { "cyan", Color.Cyan }, { "magenta", Color.Magenta },
        };

        public static void GenEmptyObj(out HObject emptyObject) { emptyObject = new HObject(); }

        public static void CountObj(HObject objects, out HTuple number) { number = objects.CountObj(); }

        public static void SetColor(HTuple windowHandle, HTuple color)
        {
            Color c;
            // A name that is neither in Colors nor a known .NET colour gives Color.FromName's
            // all-zero transparent colour here, so later drawing cannot be seen. HALCON rejects an
            // unknown colour with an error.
            HWindowControl.Get(windowHandle).Pen = Colors.TryGetValue(color.S, out c) ? c : Color.FromName(color.S);
        }

        public static void SetDraw(HTuple windowHandle, HTuple mode) { HWindowControl.Get(windowHandle).Fill = mode.S == "fill"; }

        public static void SetLineWidth(HTuple windowHandle, HTuple width) { HWindowControl.Get(windowHandle).LineWidth = (float)width.D(0); }

        public static void SetPart(HTuple windowHandle, HTuple row1, HTuple column1, HTuple row2, HTuple column2)
        {
            HWindowControl w = HWindowControl.Get(windowHandle);
            w.PR1 = row1.D(0); w.PC1 = column1.D(0); w.PR2 = row2.D(0); w.PC2 = column2.D(0);
        }

        public static void GetPart(HTuple windowHandle, out HTuple row1, out HTuple column1, out HTuple row2, out HTuple column2)
        {
            HWindowControl w = HWindowControl.Get(windowHandle);
            row1 = w.PR1; column1 = w.PC1; row2 = w.PR2; column2 = w.PC2;
        }

        public static void GetWindowExtents(HTuple windowHandle, out HTuple row, out HTuple column, out HTuple width, out HTuple height)
        {
            HWindowControl w = HWindowControl.Get(windowHandle);
            // Row and column are fixed at 0 here, while HALCON returns the window's actual
            // position.
            row = 0; column = 0; width = w.CanvasWidth; height = w.CanvasHeight;
        }

        public static void SetTposition(HTuple windowHandle, HTuple row, HTuple column)
        {
            HWindowControl w = HWindowControl.Get(windowHandle);
            w.TRow = row.D(0); w.TCol = column.D(0);
        }

        public static void GetStringExtents(HTuple windowHandle, HTuple values, out HTuple ascent, out HTuple descent, out HTuple width, out HTuple height)
        {
            HWindowControl.Get(windowHandle);
            using (var b = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(b))
            using (var f = new Font(FontFamily.GenericSansSerif, 10))
            {
                // Measures with a fixed 10-point sans-serif font rather than the window's current
                // font as HALCON does. Ascent and descent are just 80 and 20 percent of the
                // height.
                SizeF s = g.MeasureString(values.S, f);
                ascent = Math.Round(s.Height * 0.8); descent = Math.Round(s.Height * 0.2);
                width = Math.Round(s.Width); height = Math.Round(s.Height);
            }
        }

        /// <summary>Writes the text at the text position (in part coordinates) in the current colour.</summary>
        public static void WriteString(HTuple windowHandle, HTuple str)
        {
            HWindowControl w = HWindowControl.Get(windowHandle);
            w.Paint(g =>
            {
                using (var f = new Font(FontFamily.GenericSansSerif, 10))
                using (var b = new SolidBrush(w.Pen))
                    g.DrawString(string.Concat(str.E), f, b, w.X(w.TCol - 0.5), w.Y(w.TRow - 0.5));
            });
        }

        /// <summary>Images clear the window; regions are filled or drawn as margins, contours as lines, in the current colour.</summary>
        public static void DispObj(HObject objectVal, HTuple windowHandle)
        {
            HWindowControl w = HWindowControl.Get(windowHandle);
            foreach (Iconic o in objectVal.O.ToArray())
            {
                if (o is Img) { w.ShowImage((Img)o); continue; }
                w.Paint(g =>
                {
                    using (var pen = new Pen(w.Pen, w.LineWidth))
                    using (var brush = new SolidBrush(w.Pen))
                    {
                        var xld = o as Xld;
                        if (xld != null)
                        {
                            if (xld.R.Length > 1)
                                g.DrawLines(pen, xld.R.Select((r, i) => new PointF(w.X(xld.C[i]), w.Y(r))).ToArray());
                            return;
                        }
                        var reg = (Region)o;
                        foreach (int[] run in w.Fill ? reg.Runs() : Border(reg))
                        {
                            float x0 = w.X(run[1] - 0.5), x1 = w.X(run[2] + 0.5), y0 = w.Y(run[0] - 0.5), y1 = w.Y(run[0] + 0.5);
                            g.FillRectangle(brush, x0, y0, Math.Max(1, x1 - x0), Math.Max(1, y1 - y0));
                        }
                    }
                });
            }
        }

        /// <summary>The pixels of a region that have a 4-neighbour outside it, as runs.</summary>
        static IEnumerable<int[]> Border(Region reg)
        {
            int[] box = reg.Box();
            int h = box[2] - box[0] + 3, w = box[3] - box[1] + 3;
            bool[] m = Mask(reg, box);
            for (int y = 1; y < h - 1; y++)
                for (int x = 1; x < w - 1; x++)
                    if (m[y * w + x] && !(m[y * w + x - 1] && m[y * w + x + 1] && m[(y - 1) * w + x] && m[(y + 1) * w + x]))
                        yield return new[] { y - 1 + box[0], x - 1 + box[1], x - 1 + box[1] };
        }

        /// <summary>The region as a mask over its bounding box with a margin of one pixel.</summary>
        internal static bool[] Mask(Region reg, int[] box)
        {
            int w = box[3] - box[1] + 3;
            bool[] m = new bool[(box[2] - box[0] + 3) * w];
            foreach (int[] run in reg.Runs())
                for (int c = run[1]; c <= run[2]; c++)
                    m[(run[0] - box[0] + 1) * w + c - box[1] + 1] = true;
            return m;
        }
    }
}
