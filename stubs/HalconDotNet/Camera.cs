// Stand-in for HALCON's HOperatorSet (MVTec HALCON's .NET library is not to be had here): cameras
// and image files. A camera is the folder Images/<Device>/ beside the program: GrabImage serves its
// image files in name order, one per call, starting again after the last.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        sealed class Grabber
        {
            public string[] Files;
            public int Next;
            public readonly Dictionary<string, HTuple> Params = new Dictionary<string, HTuple>();
        }

        static readonly Dictionary<long, Grabber> Grabbers = new Dictionary<long, Grabber>();
        static long nextGrabber = 1;
        static readonly string[] ImageTypes = { ".bmp", ".png", ".jpg", ".jpeg", ".tif", ".tiff" };

        /// <summary>Paths of the program use '\' as folder separator.</summary>
        internal static string LocalPath(HTuple fileName) { return fileName.S.Replace('\\', Path.DirectorySeparatorChar); }

        static Grabber FindGrabber(HTuple acqHandle, string op)
        {
            Grabber g;
            lock (Grabbers)
                if (acqHandle == null || acqHandle.Length != 1 || !Grabbers.TryGetValue(acqHandle.L(0), out g))
                    throw new HalconException(op + ": no open image acquisition device");
            return g;
        }

        public static void OpenFramegrabber(HTuple name, HTuple horizontalResolution, HTuple verticalResolution, HTuple imageWidth, HTuple imageHeight, HTuple startRow, HTuple startColumn, HTuple field, HTuple bitsPerChannel, HTuple colorSpace, HTuple generic, HTuple externalTrigger, HTuple cameraType, HTuple device, HTuple port, HTuple lineIn, out HTuple acqHandle)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images", device.S);
            string[] files = Directory.Exists(dir)
                ? Directory.GetFiles(dir).Where(f => ImageTypes.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f, StringComparer.Ordinal).ToArray()
                : new string[0];
            if (files.Length == 0) throw new HalconException("OpenFramegrabber: device " + device.S + " not found (no images in " + dir + ")");
            lock (Grabbers)
            {
                acqHandle = nextGrabber;
                Grabbers[nextGrabber++] = new Grabber { Files = files };
            }
        }

        /// <summary>
        /// Here this only checks the handle and starts nothing, and GrabImage reads the next file
        /// synchronously. In HALCON, grab_image_start begins an asynchronous grab on the device.
        /// </summary>
        public static void GrabImageStart(HTuple acqHandle, HTuple maxDelay) { FindGrabber(acqHandle, "GrabImageStart"); }

        public static void GrabImage(out HObject image, HTuple acqHandle)
        {
            Grabber g = FindGrabber(acqHandle, "GrabImage");
            string file;
            lock (g) { file = g.Files[g.Next]; g.Next = (g.Next + 1) % g.Files.Length; }
            ReadImage(out image, file);
        }

        /// <summary>
        /// An unknown handle is silently ignored here, as in CloseFramegrabber below, and the value
        /// is only stored without affecting grabbing. HALCON raises an error for an invalid handle
        /// and applies the parameter to the device.
        /// </summary>
        public static void SetFramegrabberParam(HTuple acqHandle, HTuple param, HTuple value)
        {
            Grabber g;
            lock (Grabbers)
                if (acqHandle != null && acqHandle.Length == 1 && Grabbers.TryGetValue(acqHandle.L(0), out g))
                    g.Params[param.S] = value;
        }

        public static void CloseFramegrabber(HTuple acqHandle)
        {
            lock (Grabbers)
                if (acqHandle != null && acqHandle.Length == 1)
                    Grabbers.Remove(acqHandle.L(0));
        }

        /// <summary>bmp, png, jpg or tif; colour is turned grey.</summary>
        public static void ReadImage(out HObject image, HTuple fileName)
        {
            string file = LocalPath(fileName);
            if (!File.Exists(file)) throw new HalconException("ReadImage: file " + file + " not found");
            Bitmap bmp;
            try { bmp = new Bitmap(file); }
            catch (Exception e) { throw new HalconException("ReadImage: " + e.Message); }
            using (bmp)
            {
                int w = bmp.Width, h = bmp.Height;
                int[] px = new int[w * h];
                BitmapData d = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                for (int y = 0; y < h; y++) Marshal.Copy(d.Scan0 + y * d.Stride, px, y * w, w);
                bmp.UnlockBits(d);
                byte[] grey = new byte[w * h];
                for (int i = 0; i < px.Length; i++)
                    grey[i] = (byte)Math.Round(0.299 * (px[i] >> 16 & 255) + 0.587 * (px[i] >> 8 & 255) + 0.114 * (px[i] & 255));
                image = new HObject(new[] { new Img(w, h, grey) });
            }
        }

        public static void WriteImage(HObject image, HTuple format, HTuple fillColor, HTuple fileName)
        {
            // Only 'bmp' is accepted here, written as grey copied into 24-bit RGB. HALCON's
            // write_image also takes formats such as 'png', 'jpeg' and 'tiff'.
            if (format.S != "bmp") throw new HalconException("WriteImage: format " + format.S + " not supported");
            Img img = image.One<Img>("WriteImage");
            string file = LocalPath(fileName);
            if (Path.GetExtension(file) == "") file += ".bmp";
            using (var bmp = new Bitmap(img.W, img.H, PixelFormat.Format24bppRgb))
            {
                BitmapData d = bmp.LockBits(new Rectangle(0, 0, img.W, img.H), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                byte[] row = new byte[img.W * 3];
                for (int y = 0; y < img.H; y++)
                {
                    for (int x = 0; x < img.W; x++) row[3 * x] = row[3 * x + 1] = row[3 * x + 2] = img.P[y * img.W + x];
                    Marshal.Copy(row, 0, d.Scan0 + y * d.Stride, row.Length);
                }
                bmp.UnlockBits(d);
                try { bmp.Save(file, ImageFormat.Bmp); }
                catch (Exception e) { throw new HalconException("WriteImage: " + e.Message); }
            }
        }

        public static void GetImageSize(HObject image, out HTuple width, out HTuple height)
        {
            Img[] imgs = image.All<Img>("GetImageSize");
            if (imgs.Length == 0) throw new HalconException("GetImageSize: no input image");
            width = imgs.Select(i => (long)i.W).ToArray();
            height = imgs.Select(i => (long)i.H).ToArray();
        }

        /// <summary>One cross per point, arms Size long, turned by Angle.</summary>
        public static void GenCrossContourXld(out HObject cross, HTuple row, HTuple column, HTuple size, HTuple angle)
        {
            var list = new List<Iconic>();
            for (int i = 0; i < row.Length; i++)
            {
                double r = row.D(i), c = column.D(i), s = size.D(size.Length == 1 ? 0 : i) / 2, a = angle.D(angle.Length == 1 ? 0 : i);
                double ur = -Math.Sin(a) * s, uc = Math.Cos(a) * s;
                list.Add(new Xld(new[] { r + ur, r - ur, r, r + uc, r - uc }, new[] { c + uc, c - uc, c, c - ur, c + ur }));
            }
            cross = new HObject(list);
        }
    }
}
