// Stand-in for HALCON's HOperatorSet (MVTec HALCON's .NET library is not to be had here): 1D edge
// measuring along a rectangle's major axis (Phi), with Gaussian smoothing of the profile.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        static readonly Dictionary<long, double[]> Measures = new Dictionary<long, double[]>();
        static long nextMeasure = 1;

        public static void ConcatObj(HObject objects1, HObject objects2, out HObject objectsConcat) { objectsConcat = Objects(objects1.O.Concat(objects2.O)); }

        /// <summary>
        /// Width, Height and Interpolation are ignored in this stub, while HALCON uses them for the
        /// image size and the interpolation mode; MeasurePos here always samples bilinearly.
        /// </summary>
        public static void GenMeasureRectangle2(HTuple row, HTuple column, HTuple phi, HTuple length1, HTuple length2, HTuple width, HTuple height, HTuple interpolation, out HTuple measureHandle)
        {
            lock (Measures) { measureHandle = nextMeasure; Measures[nextMeasure++] = new[] { row.D(0), column.D(0), phi.D(0), length1.D(0), length2.D(0) }; }
        }

        public static void CloseMeasure(HTuple measureHandle) { lock (Measures) Measures.Remove(measureHandle.L(0)); }

        /// <summary>Edges across the major axis: the profile (mean over the minor axis, bilinear) runs in the direction of Phi;
        /// "positive" edges go from dark to light along it. Amplitudes are in grey values (derivative times Sigma*sqrt(2 pi)).</summary>
        public static void MeasurePos(HObject image, HTuple measureHandle, HTuple sigma, HTuple threshold, HTuple transition, HTuple select, out HTuple rowEdge, out HTuple columnEdge, out HTuple amplitude, out HTuple distance)
        {
            double[] m;
            lock (Measures)
                if (!Measures.TryGetValue(measureHandle.L(0), out m)) throw new HalconException("MeasurePos: no such measure object");
            Img img = image.One<Img>("MeasurePos");
            double dr = -Math.Sin(m[2]), dc = Math.Cos(m[2]), s = sigma.D(0);
            int n1 = (int)Math.Round(m[3]), n2 = (int)Math.Round(m[4]), n = 2 * n1 + 1;
            Func<double, double, double> grey = (r, c) =>
            {
                r = Math.Max(0, Math.Min(img.H - 1.001, r)); c = Math.Max(0, Math.Min(img.W - 1.001, c));
                int r0 = (int)r, c0 = (int)c;
                double fr = r - r0, fc = c - c0;
                return (1 - fr) * ((1 - fc) * img[r0, c0] + fc * img[r0, c0 + 1]) + fr * ((1 - fc) * img[r0 + 1, c0] + fc * img[r0 + 1, c0 + 1]);
            };
            double[] profile = Enumerable.Range(-n1, n).Select(t => Enumerable.Range(-n2, 2 * n2 + 1)
                .Average(u => grey(m[0] + t * dr + u * dc, m[1] + t * dc - u * dr))).ToArray();
            int k = Math.Max(1, (int)Math.Ceiling(3 * s));
            double[] g = Enumerable.Range(-k, 2 * k + 1).Select(x => Math.Exp(-x * x / (2 * s * s))).ToArray();
            double gs = g.Sum();
            double[] smooth = Enumerable.Range(0, n).Select(i => Enumerable.Range(-k, 2 * k + 1).Sum(x => g[x + k] * profile[Math.Max(0, Math.Min(n - 1, i + x))]) / gs).ToArray();
            double[] d = Enumerable.Range(0, n).Select(i => i == 0 || i == n - 1 ? 0 : (smooth[i + 1] - smooth[i - 1]) / 2 * s * Math.Sqrt(2 * Math.PI)).ToArray();
            var edges = new List<double[]>();
            for (int i = 1; i < n - 1; i++)
            {
                if (Math.Abs(d[i]) < threshold.D(0) || Math.Abs(d[i]) < Math.Abs(d[i - 1]) || Math.Abs(d[i]) <= Math.Abs(d[i + 1])) continue;
                if (transition.S == "positive" && d[i] < 0 || transition.S == "negative" && d[i] > 0) continue;
                double den = Math.Abs(d[i - 1]) - 2 * Math.Abs(d[i]) + Math.Abs(d[i + 1]);
                double t = i - n1 + (den < 0 ? (Math.Abs(d[i - 1]) - Math.Abs(d[i + 1])) / (2 * den) : 0);
                edges.Add(new[] { m[0] + t * dr, m[1] + t * dc, d[i], t });
            }
            if (edges.Count > 0 && select.S == "first") edges = edges.Take(1).ToList();
            if (edges.Count > 0 && select.S == "last") edges = edges.Skip(edges.Count - 1).ToList();
            rowEdge = edges.Select(e => e[0]).ToArray();
            columnEdge = edges.Select(e => e[1]).ToArray();
            amplitude = edges.Select(e => e[2]).ToArray();
            distance = edges.Skip(1).Select((e, i) => e[3] - edges[i][3]).ToArray();
        }
    }
}
