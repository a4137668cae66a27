// Stand-in for HALCON's HObject and HalconException (MVTec HALCON's .NET library is not to be had
// here). An HObject is a tuple of iconic objects: 8-bit grey images with a domain, regions stored as
// runs, and XLD contours.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("DALSAREX.Tests")]

namespace HalconDotNet
{
    public class HalconException : Exception
    {
        public HalconException(string message) : base(message) { }

        public void ToHTuple(out HTuple exception) { exception = new HTuple(Message); }
    }

    public class HObject : IDisposable
    {
        internal readonly List<Iconic> O;

        public HObject() { O = new List<Iconic>(); }
        internal HObject(IEnumerable<Iconic> objects) { O = objects.ToList(); }

        public int CountObj() { return O.Count; }
        /// <summary>
        /// Dispose only empties the list of iconic objects held here, whereas HALCON's Dispose
        /// releases the object's handle in the native library.
        /// </summary>
        public void Dispose() { O.Clear(); }

        internal T[] All<T>(string op) where T : Iconic
        {
            if (O.Any(o => !(o is T))) throw new HalconException(op + ": wrong type of iconic object");
            return O.Cast<T>().ToArray();
        }
        internal T One<T>(string op) where T : Iconic
        {
            T[] a = All<T>(op);
            if (a.Length == 0) throw new HalconException(op + ": no input object");
            return a[0];
        }
        /// <summary>Regions; an image counts as its domain.</summary>
        internal Region[] Regions(string op)
        {
            return O.Select(o => o is Img ? ((Img)o).Domain : o as Region ?? throw new HalconException(op + ": no region")).ToArray();
        }
    }

    internal abstract class Iconic { }

    internal sealed class Img : Iconic
    {
        public readonly int W, H;
        public readonly byte[] P;
        public readonly Region Domain;

        public Img(int w, int h, byte[] p, Region domain = null)
        {
            W = w; H = h; P = p;
            Domain = domain ?? Region.Rect(0, 0, h - 1, w - 1);
        }
        public byte this[int r, int c] { get { return P[r * W + c]; } }
        public Img WithDomain(Region d) { return new Img(W, H, P, d.Clip(H, W)); }
    }

    internal sealed class Xld : Iconic
    {
        public readonly double[] R, C;
        public Xld(double[] r, double[] c) { R = r; C = c; }
    }

    /// <summary>A region as runs (row, first column, last column), sorted by row and column, not overlapping.</summary>
    internal sealed class Region : Iconic
    {
        public readonly int[] R, C0, C1;

        Region(int[] r, int[] c0, int[] c1) { R = r; C0 = c0; C1 = c1; }

        public int Count { get { return R.Length; } }
        public bool Empty { get { return R.Length == 0; } }

        public static Region FromRuns(IEnumerable<int[]> runs)
        {
            var rr = new List<int>(); var a = new List<int>(); var b = new List<int>();
            foreach (var run in runs.Where(x => x[2] >= x[1]).OrderBy(x => x[0]).ThenBy(x => x[1]))
            {
                int n = rr.Count;
                if (n > 0 && rr[n - 1] == run[0] && run[1] <= b[n - 1] + 1) b[n - 1] = Math.Max(b[n - 1], run[2]);
                else { rr.Add(run[0]); a.Add(run[1]); b.Add(run[2]); }
            }
            return new Region(rr.ToArray(), a.ToArray(), b.ToArray());
        }

        public static Region Rect(int r1, int c1, int r2, int c2)
        {
            return FromRuns(Enumerable.Range(r1, Math.Max(0, r2 - r1 + 1)).Select(r => new[] { r, c1, c2 }));
        }

        public IEnumerable<int[]> Runs() { for (int i = 0; i < R.Length; i++) yield return new[] { R[i], C0[i], C1[i] }; }

        public long Area { get { long s = 0; for (int i = 0; i < R.Length; i++) s += C1[i] - C0[i] + 1; return s; } }

        public void Center(out double row, out double col)
        {
            double sr = 0, sc = 0; long a = Area;
            for (int i = 0; i < R.Length; i++)
            {
                long n = C1[i] - C0[i] + 1;
                sr += (double)R[i] * n;
                sc += (C0[i] + C1[i]) * 0.5 * n;
            }
            row = a == 0 ? 0 : sr / a; col = a == 0 ? 0 : sc / a;
        }

        /// <summary>Bounding box: first row, first column, last row, last column.</summary>
        public int[] Box()
        {
            if (Empty) return new[] { 0, 0, -1, -1 };
            return new[] { R[0], C0.Min(), R[R.Length - 1], C1.Max() };
        }

        /// <summary>The part of the region inside an image of the given size.</summary>
        public Region Clip(int h, int w)
        {
            return FromRuns(Runs().Where(x => x[0] >= 0 && x[0] < h).Select(x => new[] { x[0], Math.Max(0, x[1]), Math.Min(w - 1, x[2]) }));
        }
    }
}
