// Stand-in for HALCON's HOperatorSet (MVTec HALCON's .NET library is not to be had here): camera
// parameters, poses and the rectification of the AOI job. The camera is a pinhole camera with the
// division model of distortion; the parameter tuple is [Focus, Kappa, Sx, Sy, Cx, Cy, ImageWidth,
// ImageHeight], the pose [x, y, z (metres), alpha, beta, gamma (degrees), 0] with R = Rx(alpha) Ry(beta) Rz(gamma).
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        /// <summary>Where each pixel of a rectified image is taken from in the camera image.</summary>
        internal sealed class MapObj : Iconic
        {
            public int W, H;
            public float[] R, C;
        }

        /// <summary>HALCON's text file of camera parameters: lines such as "Focus:foc: 0.016;".</summary>
        public static void ReadCamPar(HTuple camParFile, out HTuple cameraParam)
        {
            var values = ReadLines(camParFile, "ReadCamPar").Select(l => Regex.Match(l.Trim(), @"^(\w+):[a-z]\w*:\s*([-+0-9.eE]+)\s*;")).Where(m => m.Success)
                .ToDictionary(m => m.Groups[1].Value, m => double.Parse(m.Groups[2].Value, Inv));
            string[] names = { "Focus", "Kappa", "Sx", "Sy", "Cx", "Cy", "ImageWidth", "ImageHeight" };
            if (names.Any(n => !values.ContainsKey(n))) throw new HalconException("ReadCamPar: no camera parameter file");
            cameraParam = names.Select(n => values[n]).ToArray();
        }

        /// <summary>HALCON's text file of a pose: "f 0", "r alpha beta gamma" (degrees), "t x y z" (metres), '#' comments.</summary>
        public static void ReadPose(HTuple poseFile, out HTuple pose)
        {
            double[] p = new double[7];
            int found = 0;
            foreach (string line in ReadLines(poseFile, "ReadPose").Select(l => l.Trim()).Where(l => l != "" && !l.StartsWith("#")))
            {
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                int at = f[0] == "t" ? 0 : f[0] == "r" ? 3 : -1;
                if (at < 0) continue;
                for (int i = 0; i < 3; i++) p[at + i] = double.Parse(f[i + 1], Inv);
                found++;
            }
            if (found < 2) throw new HalconException("ReadPose: no pose file");
            pose = p;
        }

        /// <summary>Output pixel (r, c) is the world-plane point (c * Scale, r * Scale, 0) of the pose, projected into the camera image.</summary>
        public static void GenImageToWorldPlaneMap(out HObject map, HTuple cameraParam, HTuple worldPose, HTuple widthIn, HTuple heightIn, HTuple widthMapped, HTuple heightMapped, HTuple scale, HTuple mapType)
        {
            double[] k = cameraParam.DArr(), p = worldPose.DArr();
            if (k.Length < 8 || p.Length < 6) throw new HalconException("GenImageToWorldPlaneMap: wrong camera parameters or pose");
            double a = p[3] * Math.PI / 180, b = p[4] * Math.PI / 180, g = p[5] * Math.PI / 180, s = scale.D(0);
            double ca = Math.Cos(a), sa = Math.Sin(a), cb = Math.Cos(b), sb = Math.Sin(b), cg = Math.Cos(g), sg = Math.Sin(g);
            // first two columns of R = Rx(a) Ry(b) Rz(g): the world plane's x and y axes in camera coordinates
            double[] ex = { cb * cg, ca * sg + sa * sb * cg, sa * sg - ca * sb * cg };
            double[] ey = { -cb * sg, ca * cg - sa * sb * sg, sa * cg + ca * sb * sg };
            var m = new MapObj { W = (int)widthMapped.L(0), H = (int)heightMapped.L(0) };
            m.R = new float[m.W * m.H];
            m.C = new float[m.W * m.H];
            for (int r = 0; r < m.H; r++)
                for (int c = 0; c < m.W; c++)
                {
                    double x = c * s, y = r * s;
                    double X = ex[0] * x + ey[0] * y + p[0], Y = ex[1] * x + ey[1] * y + p[1], Z = ex[2] * x + ey[2] * y + p[2];
                    double u = k[0] * X / Z, v = k[0] * Y / Z, d = 1 - 4 * k[1] * (u * u + v * v);
                    double f = k[1] == 0 || d < 0 ? 1 : 2 / (1 + Math.Sqrt(d));
                    m.C[r * m.W + c] = (float)(u * f / k[2] + k[4]);
                    m.R[r * m.W + c] = (float)(v * f / k[3] + k[5]);
                }
            map = Objects(new[] { m });
        }

        /// <summary>Each output pixel is the camera image bilinearly at the map's position (0 outside the image).</summary>
        public static void MapImage(HObject image, HObject map, out HObject imageMapped)
        {
            Img img = image.One<Img>("MapImage");
            MapObj m = map.One<MapObj>("MapImage");
            var p = new byte[m.W * m.H];
            for (int i = 0; i < p.Length; i++)
            {
                double r = m.R[i], c = m.C[i];
                if (r < 0 || c < 0 || r > img.H - 1 || c > img.W - 1) continue;
                int r0 = Math.Min((int)r, img.H - 2), c0 = Math.Min((int)c, img.W - 2);
                double fr = r - r0, fc = c - c0;
                p[i] = (byte)Math.Round((1 - fr) * ((1 - fc) * img[r0, c0] + fc * img[r0, c0 + 1]) + fr * ((1 - fc) * img[r0 + 1, c0] + fc * img[r0 + 1, c0 + 1]));
            }
            imageMapped = Objects(new[] { new Img(m.W, m.H, p) });
        }
    }
}
