using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using HalconDotNet;
using Xunit;

namespace DALSAREX.Tests
{
    /// <summary>A grey test image drawn in code.</summary>
    public sealed class Pic
    {
        public readonly int W, H;
        /// <summary>
        /// Pixels are stored row by row: index r·W + c.
        /// </summary>
        public readonly byte[] P;

        public Pic(int w, int h, byte fill) { W = w; H = h; P = Enumerable.Repeat(fill, w * h).ToArray(); }

        public Pic Paint(Func<double, double, bool> inside, byte g, double r0 = 0, double r1 = 1e9, double c0 = 0, double c1 = 1e9)
        {
            // The bounds are inclusive and clipped to the image. The 1e9 defaults mean the whole
            // image.
            for (int r = Math.Max(0, (int)r0); r < Math.Min(H, r1 + 1); r++)
                for (int c = Math.Max(0, (int)c0); c < Math.Min(W, c1 + 1); c++)
                    if (inside(r, c)) P[r * W + c] = g;
            return this;
        }

        public Pic Disc(double row, double col, double radius, byte g)
        {
            // Only the disc's bounding box is scanned, and points at exactly the radius are
            // painted.
            return Paint((r, c) => (r - row) * (r - row) + (c - col) * (c - col) <= radius * radius, g, row - radius, row + radius, col - radius, col + radius);
        }

        /// <summary>A "T" mark (bar 40 x 10, stem 25 long) centred at (row, col), turned counter-clockwise by theta.</summary>
        public Pic Mark(double row, double col, double theta, byte g)
        {
            double cos = Math.Cos(theta), sin = Math.Sin(theta);
            return Paint((r, c) =>
            {
                // u runs along the stem (rows at theta 0) and v across it. At theta 0 the bar is
                // 11 x 41 pixels, bounds included.
                double u = cos * (r - row) + sin * (c - col), v = -sin * (r - row) + cos * (c - col);
                return (Math.Abs(u) <= 5 && Math.Abs(v) <= 20) || (u >= 0 && u <= 25 && Math.Abs(v) <= 5);
            }, g);
        }

        /// <summary>Where a point offset (dr, dc) from a mark lies when the mark is turned by theta.</summary>
        public static double[] Turn(double dr, double dc, double theta)
        {
            // A plain rotation of (row, col); for example Turn(0, 60, π/2) gives (-60, 0).
            return new[] { Math.Cos(theta) * dr - Math.Sin(theta) * dc, Math.Sin(theta) * dr + Math.Cos(theta) * dc };
        }

        public Pic Rect(int r1, int c1, int r2, int c2, byte g) { return Paint((r, c) => true, g, r1, r2, c1, c2); }

        public string Save(string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var bmp = new Bitmap(W, H, PixelFormat.Format32bppArgb))
            {
                // The grey value goes into R, G and B with full alpha. unchecked is needed because
                // 0xFF000000 does not fit in an int.
                int[] px = P.Select(g => unchecked((int)0xFF000000) | g << 16 | g << 8 | g).ToArray();
                var d = bmp.LockBits(new Rectangle(0, 0, W, H), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                // Rows are copied one at a time because Stride may be wider than W pixels.
                for (int y = 0; y < H; y++) Marshal.Copy(px, y * W, d.Scan0 + y * d.Stride, W);
                bmp.UnlockBits(d);
                bmp.Save(file, ImageFormat.Png);
            }
            return file;
        }

        /// <summary>The pixels of the first image of an HObject of the stand-in.</summary>
        public static byte[] Pixels(HObject image) { return ((Img)image.O[0]).P; }

        /// <summary>The number of pixels of the image that a worker thread is grabbing anew, 0 while it has none.</summary>
        public static int Size(HObject image)
        {
            try { return Pixels(image).Length; }
            catch (System.ArgumentException) { return 0; }
        }
    }

    /// <summary>The three cameras of the program, served by the stand-in from Images/&lt;device&gt;/.</summary>
    public static class Cameras
    {
        public static readonly string[] Devices =
        {
            "002149006c6d_DahengImavision_MER107010GM", "002149006c8a_DahengImavision_MER107010GM", "002149006c6e_DahengImavision_MER107010GM"
        };

        public static string Folder(int cam) { return Path.Combine(App.Current.Dir, "Images", Devices[cam]); }

        public static void Put(int cam, params Pic[] pics)
        {
            // The old folder is removed so images from an earlier, longer list cannot stay behind.
            // The two-digit names keep up to 100 images in order.
            if (Directory.Exists(Folder(cam))) Directory.Delete(Folder(cam), true);
            for (int i = 0; i < pics.Length; i++) pics[i].Save(Path.Combine(Folder(cam), i.ToString("00") + ".png"));
        }

        public static void Choose(int cam) { App.Current.Ui(() => App.Current.Field<ComboBox>("Camera_Cmb").SelectedIndex = cam); }

        /// <summary>Online anew (each camera starts again at its first image), every camera folder filled first.</summary>
        public static void Online()
        {
            var app = App.Current;
            for (int cam = 0; cam < 3; cam++)
                if (!Directory.Exists(Folder(cam))) Put(cam, new Pic(64, 48, 100));
            // If connected, it goes offline first so that connecting again restarts every camera.
            if (app.Ui(() => app.Field<Button>("Connect_Btn").Text) == "脱机")
            {
                app.Click("Connect_Btn");
                Assert.True(app.Message("脱机成功！"));
            }
            app.Click("Connect_Btn");
            Assert.True(app.Message("联机成功！"));
        }
    }
}
