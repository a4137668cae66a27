// Stand-in for HALCON's HOperatorSet (MVTec HALCON's .NET library is not to be had here): regions,
// contours, 2D geometry, tuple and region files, and drawing in the window. Coordinates are
// (row, column); angles are counter-clockwise as the image is shown, in radians.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static HObject Objects(IEnumerable<Iconic> list) { return new HObject(list); }

        static double At(HTuple t, int i) { return t.D(t.Length == 1 ? 0 : i); }

        /// <summary>Domain pixels with MinGray &lt;= g &lt;= MaxGray, one region per image.</summary>
        public static void Threshold(HObject image, out HObject region, HTuple minGray, HTuple maxGray)
        {
            double lo = minGray.D(0), hi = maxGray.D(0);
            region = Objects(image.All<Img>("Threshold").Select(img =>
            {
                var runs = new List<int[]>();
                foreach (int[] run in img.Domain.Runs())
                    for (int c = run[1], start = -1; c <= run[2] + 1; c++)
                    {
                        bool inside = c <= run[2] && img[run[0], c] >= lo && img[run[0], c] <= hi;
                        if (inside && start < 0) start = c;
                        else if (!inside && start >= 0) { runs.Add(new[] { run[0], start, c - 1 }); start = -1; }
                    }
                return (Iconic)Region.FromRuns(runs);
            }));
        }

        /// <summary>The 8-connected components, in the order of their first pixel.</summary>
        public static void Connection(HObject region, out HObject connectedRegions)
        {
            var list = new List<Iconic>();
            foreach (Region reg in region.Regions("Connection"))
            {
                int n = reg.Count;
                int[] parent = Enumerable.Range(0, n).ToArray();
                Func<int, int> find = i => { while (parent[i] != i) i = parent[i] = parent[parent[i]]; return i; };
                for (int i = 0, prev = 0, prevEnd = 0; i < n;)
                {
                    int j = i;
                    while (j < n && reg.R[j] == reg.R[i]) j++;
                    if (prevEnd > prev && reg.R[prev] == reg.R[i] - 1)
                        for (int k = i, p = prev; k < j; k++)
                        {
                            while (p < prevEnd && reg.C1[p] < reg.C0[k] - 1) p++;
                            for (int q = p; q < prevEnd && reg.C0[q] <= reg.C1[k] + 1; q++) parent[find(q)] = find(k);
                        }
                    prev = i; prevEnd = j; i = j;
                }
                var groups = new Dictionary<int, List<int[]>>();
                var order = new List<int>();
                for (int i = 0; i < n; i++)
                {
                    int root = find(i);
                    if (!groups.ContainsKey(root)) { groups[root] = new List<int[]>(); order.Add(root); }
                    groups[root].Add(new[] { reg.R[i], reg.C0[i], reg.C1[i] });
                }
                list.AddRange(order.Select(root => (Iconic)Region.FromRuns(groups[root])));
            }
            connectedRegions = Objects(list);
        }

        /// <summary>"area"; "circularity": area / (pi d^2), d the largest distance of a pixel from the centre, at most 1.</summary>
        static double Feature(Region reg, string feature)
        {
            double row, col;
            reg.Center(out row, out col);
            switch (feature)
            {
                case "area": return reg.Area;
                case "circularity":
                    if (reg.Empty) return 0;
                    double d2 = reg.Runs().Max(x => Math.Max((x[0] - row) * (x[0] - row) + (x[1] - col) * (x[1] - col), (x[0] - row) * (x[0] - row) + (x[2] - col) * (x[2] - col)));
                    return d2 == 0 ? 1 : Math.Min(1, reg.Area / (Math.PI * d2));
                // Only "area" and "circularity" are computed in this stub, and any other feature
                // throws; HALCON's select_shape accepts many more, such as "width", "height" or
                // "row".
                default: throw new HalconException("SelectShape: feature " + feature + " not supported");
            }
        }

        public static void SelectShape(HObject regions, out HObject selectedRegions, HTuple features, HTuple operation, HTuple min, HTuple max)
        {
            bool and = operation.S == "and";
            selectedRegions = Objects(regions.Regions("SelectShape").Where(reg =>
            {
                var ok = Enumerable.Range(0, features.Length).Select(i => { double v = Feature(reg, (string)features.TupleSelect(i)); return v >= At(min, i) && v <= At(max, i); });
                return and ? ok.All(b => b) : ok.Any(b => b);
            }));
        }

        /// <summary>Sorted by a point of each region (first_point, upper_left, upper_right, lower_right), "row" or "column" first.</summary>
        public static void SortRegion(HObject regions, out HObject sortedRegions, HTuple sortMode, HTuple order, HTuple rowOrCol)
        {
            Func<Region, int[]> point;
            switch (sortMode.S)
            {
                case "first_point": point = reg => reg.Empty ? new[] { 0, 0 } : new[] { reg.R[0], reg.C0[0] }; break;
                case "upper_left": point = reg => new[] { reg.Box()[0], reg.Box()[1] }; break;
                case "upper_right": point = reg => new[] { reg.Box()[0], reg.Box()[3] }; break;
                case "lower_right": point = reg => new[] { reg.Box()[2], reg.Box()[3] }; break;
                // HALCON's sort_region also knows "character", "last_point" and "lower_left",
                // which throw in this stub.
                default: throw new HalconException("SortRegion: mode " + sortMode.S + " not supported");
            }
            int first = rowOrCol.S == "row" ? 0 : 1;
            var sorted = regions.Regions("SortRegion").OrderBy(reg => point(reg)[first]).ThenBy(reg => point(reg)[1 - first]).ToList();
            if (order.S == "false") sorted.Reverse();
            sortedRegions = Objects(sorted);
        }

        /// <summary>Holes (background not 4-connected to the outside) are filled.</summary>
        public static void FillUp(HObject region, out HObject regionFillUp)
        {
            regionFillUp = Objects(region.Regions("FillUp").Select(reg =>
            {
                if (reg.Empty) return (Iconic)reg;
                int[] box = reg.Box();
                int w = box[3] - box[1] + 3, h = box[2] - box[0] + 3;
                bool[] m = Mask(reg, box), outside = new bool[w * h];
                var stack = new Stack<int>();
                stack.Push(0);
                outside[0] = true;
                while (stack.Count > 0)
                {
                    int p = stack.Pop(), y = p / w, x = p % w;
                    foreach (int q in new[] { x > 0 ? p - 1 : -1, x < w - 1 ? p + 1 : -1, y > 0 ? p - w : -1, y < h - 1 ? p + w : -1 })
                        if (q >= 0 && !m[q] && !outside[q]) { outside[q] = true; stack.Push(q); }
                }
                var runs = new List<int[]>();
                for (int y = 1; y < h - 1; y++)
                    for (int x = 1, start = -1; x < w; x++)
                        if (!outside[y * w + x] && start < 0) start = x;
                        else if (outside[y * w + x] && start >= 0) { runs.Add(new[] { y - 1 + box[0], start - 1 + box[1], x - 2 + box[1] }); start = -1; }
                return (Iconic)Region.FromRuns(runs);
            }));
        }

        static Region Union(IEnumerable<Region> regions) { return Region.FromRuns(regions.SelectMany(r => r.Runs())); }

        /// <summary>a without the pixels of b.</summary>
        static Region Minus(Region a, Region b)
        {
            var rows = new Dictionary<int, int>();
            for (int i = b.Count - 1; i >= 0; i--) rows[b.R[i]] = i;
            var runs = new List<int[]>();
            foreach (int[] run in a.Runs())
            {
                int cur = run[1], i;
                if (rows.TryGetValue(run[0], out i))
                    for (; i < b.Count && b.R[i] == run[0] && b.C0[i] <= run[2]; i++)
                    {
                        if (b.C1[i] < cur) continue;
                        if (b.C0[i] > cur) runs.Add(new[] { run[0], cur, b.C0[i] - 1 });
                        cur = b.C1[i] + 1;
                    }
                if (cur <= run[2]) runs.Add(new[] { run[0], cur, run[2] });
            }
            return Region.FromRuns(runs);
        }

        public static void Difference(HObject region, HObject sub, out HObject regionDifference)
        {
            Region b = Union(sub.Regions("Difference"));
            regionDifference = Objects(region.Regions("Difference").Select(a => (Iconic)Minus(a, b)));
        }

        public static void AreaCenter(HObject regions, out HTuple area, out HTuple row, out HTuple column)
        {
            Region[] regs = regions.Regions("AreaCenter");
            var r = new double[regs.Length];
            var c = new double[regs.Length];
            for (int i = 0; i < regs.Length; i++) regs[i].Center(out r[i], out c[i]);
            area = regs.Select(x => x.Area).ToArray();
            row = r;
            column = c;
        }

        /// <summary>The new domain is the old one within the region.</summary>
        public static void ReduceDomain(HObject image, HObject region, out HObject imageReduced)
        {
            Region reg = Union(region.Regions("ReduceDomain"));
            imageReduced = Objects(image.All<Img>("ReduceDomain").Select(img => (Iconic)img.WithDomain(Minus(img.Domain, Minus(img.Domain, reg)))));
        }

        public static void Rectangle1Domain(HObject image, out HObject imageReduced, HTuple row1, HTuple column1, HTuple row2, HTuple column2)
        {
            Region rect = Region.Rect((int)Math.Round(row1.D(0)), (int)Math.Round(column1.D(0)), (int)Math.Round(row2.D(0)), (int)Math.Round(column2.D(0)));
            imageReduced = Objects(image.All<Img>("Rectangle1Domain").Select(img => (Iconic)img.WithDomain(rect)));
        }

        /// <summary>Pixels whose centre lies within Radius of the centre, one circle per element.</summary>
        public static void GenCircle(out HObject circle, HTuple row, HTuple column, HTuple radius)
        {
            circle = Objects(Enumerable.Range(0, row.Length).Select(i =>
            {
                double r0 = row.D(i), c0 = At(column, i), rad = At(radius, i);
                return (Iconic)Region.FromRuns(Enumerable.Range((int)Math.Ceiling(r0 - rad), Math.Max(0, (int)Math.Floor(r0 + rad) - (int)Math.Ceiling(r0 - rad) + 1)).Select(r =>
                {
                    double half = Math.Sqrt(Math.Max(0, rad * rad - (r - r0) * (r - r0)));
                    return new[] { r, (int)Math.Ceiling(c0 - half), (int)Math.Floor(c0 + half) };
                }));
            }));
        }

        public static void GenRectangle1(out HObject rectangle, HTuple row1, HTuple column1, HTuple row2, HTuple column2)
        {
            rectangle = Objects(Enumerable.Range(0, row1.Length).Select(i => (Iconic)Region.Rect((int)Math.Round(row1.D(i)), (int)Math.Round(At(column1, i)), (int)Math.Round(At(row2, i)), (int)Math.Round(At(column2, i)))));
        }

        /// <summary>Pixels whose centre lies in the rectangle of half lengths Length1 (along Phi) and Length2.</summary>
        public static void GenRectangle2(out HObject rectangle, HTuple row, HTuple column, HTuple phi, HTuple length1, HTuple length2)
        {
            rectangle = Objects(Enumerable.Range(0, row.Length).Select(i => (Iconic)Rect2(row.D(i), At(column, i), At(phi, i), At(length1, i), At(length2, i))));
        }

        internal static Region Rect2(double r0, double c0, double phi, double l1, double l2)
        {
            double cos = Math.Cos(phi), sin = Math.Sin(phi), e = Math.Abs(l1 * cos) + Math.Abs(l2 * sin), f = Math.Abs(l1 * sin) + Math.Abs(l2 * cos);
            var runs = new List<int[]>();
            for (int r = (int)Math.Ceiling(r0 - f); r <= r0 + f; r++)
                for (int c = (int)Math.Ceiling(c0 - e); c <= c0 + e; c++)
                {
                    double u = (c - c0) * cos - (r - r0) * sin, v = (c - c0) * sin + (r - r0) * cos;
                    if (Math.Abs(u) <= l1 + 1e-9 && Math.Abs(v) <= l2 + 1e-9) runs.Add(new[] { r, c, c });
                }
            return Region.FromRuns(runs);
        }

        /// <summary>Index is 1-based.</summary>
        public static void SelectObj(HObject objects, out HObject objectSelected, HTuple index)
        {
            objectSelected = Objects(Enumerable.Range(0, index.Length).Select(i =>
            {
                long k = index.L(i);
                if (k < 1 || k > objects.O.Count) throw new HalconException("SelectObj: index " + k + " out of range (" + objects.O.Count + " objects)");
                return objects.O[(int)k - 1];
            }));
        }

        static string[] ReadLines(HTuple fileName, string op)
        {
            string file = LocalPath(fileName);
            if (!File.Exists(file)) throw new HalconException(op + ": file " + file + " not found");
            return File.ReadAllLines(file);
        }

        /// <summary>The stand-in's region file: a line "region" opens each region, then one line "row column1 column2" per run.</summary>
        public static void ReadRegion(out HObject region, HTuple fileName)
        {
            // This stub reads only the text lines that WriteRegion writes; HALCON's read_region
            // loads HALCON's own binary region files, which this code cannot parse.
            var regions = new List<List<int[]>>();
            foreach (string line in ReadLines(fileName, "ReadRegion").Select(l => l.Trim()).Where(l => l != ""))
            {
                if (line == "region") { regions.Add(new List<int[]>()); continue; }
                if (regions.Count == 0) throw new HalconException("ReadRegion: no region file");
                regions[regions.Count - 1].Add(line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray());
            }
            region = Objects(regions.Select(runs => (Iconic)Region.FromRuns(runs)));
        }

        public static void WriteRegion(HObject region, HTuple fileName)
        {
            File.WriteAllLines(LocalPath(fileName), region.Regions("WriteRegion").SelectMany(reg => new[] { "region" }.Concat(reg.Runs().Select(x => x[0] + " " + x[1] + " " + x[2]))));
        }

        /// <summary>The stand-in's tuple file: one element a line; whole numbers are integers, a number with '.' or 'e' a real, "text" a string.</summary>
        public static void ReadTuple(HTuple fileName, out HTuple tuple)
        {
            tuple = new HTuple(ReadLines(fileName, "ReadTuple").Where(l => l.Trim() != "").Select(l =>
            {
                string s = l.Trim();
                long v;
                if (s.StartsWith("\"")) return (object)s.Substring(1, s.Length - 2);
                if (long.TryParse(s, NumberStyles.Integer, Inv, out v)) return v;
                return double.Parse(s, Inv);
            }).ToArray());
        }

        public static void WriteTuple(HTuple tuple, HTuple fileName)
        {
            File.WriteAllLines(LocalPath(fileName), tuple.E.Select(o =>
            {
                if (o is string) return "\"" + o + "\"";
                if (o is long) return ((long)o).ToString(Inv);
                string s = ((double)o).ToString("R", Inv);
                return s.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0 ? s + ".0" : s;
            }));
        }

        static readonly int[] DR = { 0, 1, 1, 1, 0, -1, -1, -1 }, DC = { 1, 1, 0, -1, -1, -1, 0, 1 };

        /// <summary>The outer boundary of each region (of its component with the first pixel), pixel centres in order, closed.</summary>
        public static void GenContourRegionXld(HObject regions, out HObject contours, HTuple mode)
        {
            // Mode is ignored in this stub: the trace always runs through pixel centres, like
            // HALCON's "center", and never gives the pixel-border or hole contours of HALCON's
            // other modes.
            contours = Objects(regions.Regions("GenContourRegionXld").Where(reg => !reg.Empty).Select(reg =>
            {
                int[] box = reg.Box();
                int w = box[3] - box[1] + 3;
                bool[] m = Mask(reg, box);
                int start = w + reg.C0[0] - box[1] + 1, p = start, d = 4, first = -1;
                var rows = new List<double>();
                var cols = new List<double>();
                while (true)
                {
                    rows.Add(p / w - 1 + box[0]);
                    cols.Add(p % w - 1 + box[1]);
                    int next = -1;
                    for (int k = 0, s = rows.Count == 1 ? 4 : (d % 2 == 0 ? d + 6 : d + 5); k < 8; k++)
                        if (m[p + DR[(s + k) % 8] * w + DC[(s + k) % 8]]) { next = (s + k) % 8; break; }
                    if (next < 0) break;
                    if (p == start && rows.Count > 1 && next == first) break;
                    if (first < 0) first = next;
                    d = next;
                    p += DR[d] * w + DC[d];
                }
                return (Iconic)new Xld(rows.ToArray(), cols.ToArray());
            }));
        }

        public static void GenContourPolygonXld(out HObject contour, HTuple row, HTuple col)
        {
            contour = Objects(new[] { new Xld(row.DArr(), col.DArr()) });
        }

        /// <summary>Points on the circle from StartPhi to EndPhi, in PointOrder, about Resolution apart.</summary>
        public static void GenCircleContourXld(out HObject contCircle, HTuple row, HTuple column, HTuple radius, HTuple startPhi, HTuple endPhi, HTuple pointOrder, HTuple resolution)
        {
            contCircle = Objects(Enumerable.Range(0, row.Length).Select(i =>
            {
                double r0 = row.D(i), c0 = At(column, i), rad = At(radius, i), a = At(startPhi, i), b = At(endPhi, i);
                bool positive = (string)pointOrder.TupleSelect(pointOrder.Length == 1 ? 0 : i) != "negative";
                double span = Math.Abs(b - a) >= 2 * Math.PI - 1e-9 ? 2 * Math.PI : ((b - a) % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI);
                b = positive ? a + span : a - (span == 2 * Math.PI ? span : 2 * Math.PI - span);
                int n = Math.Max(2, (int)Math.Ceiling(Math.Abs(b - a) * rad / Math.Max(0.01, resolution.D(0)))) + 1;
                var phis = Enumerable.Range(0, n).Select(k => a + (b - a) * k / (n - 1)).ToArray();
                return (Iconic)new Xld(phis.Select(f => r0 - rad * Math.Sin(f)).ToArray(), phis.Select(f => c0 + rad * Math.Cos(f)).ToArray());
            }));
        }

        public static void AffineTransContourXld(HObject contours, out HObject contoursAffineTrans, HTuple homMat2D)
        {
            double[] m = homMat2D.DArr();
            contoursAffineTrans = Objects(contours.All<Xld>("AffineTransContourXld").Select(x => (Iconic)new Xld(
                x.R.Select((r, i) => m[0] * r + m[1] * x.C[i] + m[2]).ToArray(), x.R.Select((r, i) => m[3] * r + m[4] * x.C[i] + m[5]).ToArray())));
        }

        /// <summary>Solves the 3x3 system a x = b; null when it is singular.</summary>
        internal static double[] Solve3(double[,] a, double[] b)
        {
            var m = new double[3, 4];
            for (int i = 0; i < 3; i++) { for (int j = 0; j < 3; j++) m[i, j] = a[i, j]; m[i, 3] = b[i]; }
            for (int col = 0; col < 3; col++)
            {
                int piv = Enumerable.Range(col, 3 - col).OrderByDescending(i => Math.Abs(m[i, col])).First();
                if (Math.Abs(m[piv, col]) < 1e-12) return null;
                for (int j = 0; j < 4; j++) { double t = m[col, j]; m[col, j] = m[piv, j]; m[piv, j] = t; }
                for (int i = 0; i < 3; i++)
                    if (i != col)
                    {
                        double f = m[i, col] / m[col, col];
                        for (int j = 0; j < 4; j++) m[i, j] -= f * m[col, j];
                    }
            }
            return new[] { m[0, 3] / m[0, 0], m[1, 3] / m[1, 1], m[2, 3] / m[2, 2] };
        }

        /// <summary>Weighted least squares of v ~ p0*u1 + p1*u2 + p2*u3 over the rows of u.</summary>
        static double[] LeastSquares(double[][] u, double[] v, double[] weight)
        {
            var a = new double[3, 3];
            var b = new double[3];
            for (int k = 0; k < v.Length; k++)
                for (int i = 0; i < 3; i++)
                {
                    b[i] += weight[k] * u[k][i] * v[k];
                    for (int j = 0; j < 3; j++) a[i, j] += weight[k] * u[k][i] * u[k][j];
                }
            return Solve3(a, b);
        }

        /// <summary>One circle per contour of at least 3 points: "algebraic" least squares, or "geotukey" geometric with outliers weighted down.</summary>
        public static void FitCircleContourXld(HObject contours, HTuple algorithm, HTuple maxNumPoints, HTuple maxClosureDist, HTuple clippingEndPoints, HTuple iterations, HTuple clippingFactor, out HTuple row, out HTuple column, out HTuple radius, out HTuple startPhi, out HTuple endPhi, out HTuple pointOrder)
        {
            var res = new List<object[]>();
            foreach (Xld x in contours.All<Xld>("FitCircleContourXld"))
            {
                int n = x.R.Length;
                if (n < 3) continue;
                double[] w = Enumerable.Repeat(1.0, n).ToArray();
                double[] p = LeastSquares(x.R.Select((r, i) => new[] { r, x.C[i], 1.0 }).ToArray(), x.R.Select((r, i) => -(r * r + x.C[i] * x.C[i])).ToArray(), w);
                if (p == null) continue;
                double rc = -p[0] / 2, cc = -p[1] / 2, rad = Math.Sqrt(Math.Max(0, rc * rc + cc * cc - p[2]));
                // Any algorithm other than "geotukey" gives the plain algebraic fit in this stub,
                // while HALCON also offers "ahuber", "atukey", "geometric" and "geohuber";
                // MaxNumPoints and ClippingEndPoints are ignored here, unlike in HALCON.
                for (int it = 0; algorithm.S == "geotukey" && it < Math.Max(1, (int)iterations.L(0)); it++)
                {
                    double[] dist = x.R.Select((r, i) => Math.Sqrt((r - rc) * (r - rc) + (x.C[i] - cc) * (x.C[i] - cc)) - rad).ToArray();
                    double sigma = Math.Max(1e-6, dist.Select(Math.Abs).OrderBy(v => v).ElementAt(n / 2) / 0.6745), k = clippingFactor.D(0) * sigma;
                    w = dist.Select(v => Math.Abs(v) < k ? Math.Pow(1 - v * v / (k * k), 2) : 0).ToArray();
                    for (int step = 0; step < 10; step++)
                    {
                        var jac = new double[n][];
                        var f = new double[n];
                        for (int i = 0; i < n; i++)
                        {
                            double dr = x.R[i] - rc, dc = x.C[i] - cc, rho = Math.Max(1e-9, Math.Sqrt(dr * dr + dc * dc));
                            jac[i] = new[] { dr / rho, dc / rho, 1.0 };
                            f[i] = rho - rad;
                        }
                        double[] delta = LeastSquares(jac, f, w);
                        if (delta == null) break;
                        rc += delta[0]; cc += delta[1]; rad += delta[2];
                    }
                }
                double a0 = Math.Atan2(-(x.R[0] - rc), x.C[0] - cc), turn = 0;
                for (int i = 1; i < n; i++)
                {
                    double t = Math.Atan2(-(x.R[i] - rc), x.C[i] - cc) - Math.Atan2(-(x.R[i - 1] - rc), x.C[i - 1] - cc);
                    turn += Math.Atan2(Math.Sin(t), Math.Cos(t));
                }
                bool closed = Math.Sqrt(Math.Pow(x.R[0] - x.R[n - 1], 2) + Math.Pow(x.C[0] - x.C[n - 1], 2)) <= maxClosureDist.D(0);
                double start = closed ? 0 : (a0 + 2 * Math.PI) % (2 * Math.PI);
                double end = closed ? 2 * Math.PI : (a0 + turn + 4 * Math.PI) % (2 * Math.PI);
                res.Add(new object[] { rc, cc, rad, start, end, turn >= 0 ? "positive" : "negative" });
            }
            row = new HTuple(res.Select(o => o[0]).ToArray());
            column = new HTuple(res.Select(o => o[1]).ToArray());
            radius = new HTuple(res.Select(o => o[2]).ToArray());
            startPhi = new HTuple(res.Select(o => o[3]).ToArray());
            endPhi = new HTuple(res.Select(o => o[4]).ToArray());
            pointOrder = new HTuple(res.Select(o => o[5]).ToArray());
        }

        public static void HomMat2dIdentity(out HTuple homMat2DIdentity) { homMat2DIdentity = new[] { 1.0, 0, 0, 0, 1, 0 }; }

        static double[] Compose(double[] a, double[] b)
        {
            return new[] { a[0] * b[0] + a[1] * b[3], a[0] * b[1] + a[1] * b[4], a[0] * b[2] + a[1] * b[5] + a[2],
                           a[3] * b[0] + a[4] * b[3], a[3] * b[1] + a[4] * b[4], a[3] * b[2] + a[4] * b[5] + a[5] };
        }

        static double[] Rotation(double phi, double px, double py)
        {
            double cos = Math.Cos(phi), sin = Math.Sin(phi);
            return new[] { cos, -sin, px - cos * px + sin * py, sin, cos, py - sin * px - cos * py };
        }

        /// <summary>The rotation by Phi about (Px, Py) after HomMat2D.</summary>
        public static void HomMat2dRotate(HTuple homMat2D, HTuple phi, HTuple px, HTuple py, out HTuple homMat2DRotate)
        {
            homMat2DRotate = Compose(Rotation(phi.D(0), px.D(0), py.D(0)), homMat2D.DArr());
        }

        /// <summary>Turns (Row1, Column1) by Angle2 - Angle1 and moves it onto (Row2, Column2).</summary>
        public static void VectorAngleToRigid(HTuple row1, HTuple column1, HTuple angle1, HTuple row2, HTuple column2, HTuple angle2, out HTuple homMat2D)
        {
            double[] m = Rotation(angle2.D(0) - angle1.D(0), 0, 0);
            m[2] = row2.D(0) - m[0] * row1.D(0) - m[1] * column1.D(0);
            m[5] = column2.D(0) - m[3] * row1.D(0) - m[4] * column1.D(0);
            homMat2D = m;
        }

        public static void AffineTransPoint2d(HTuple homMat2D, HTuple px, HTuple py, out HTuple qx, out HTuple qy)
        {
            double[] m = homMat2D.DArr();
            if (m.Length != 6) throw new HalconException("AffineTransPoint2d: no 2D homogeneous matrix");
            qx = Enumerable.Range(0, px.Length).Select(i => m[0] * px.D(i) + m[1] * At(py, i) + m[2]).ToArray();
            qy = Enumerable.Range(0, px.Length).Select(i => m[3] * px.D(i) + m[4] * At(py, i) + m[5]).ToArray();
        }

        /// <summary>The affine transformation that maps (Px, Py) onto (Qx, Qy) best in the least-squares sense.</summary>
        public static void VectorToHomMat2d(HTuple px, HTuple py, HTuple qx, HTuple qy, out HTuple homMat2D)
        {
            if (px.Length < 3 || py.Length != px.Length || qx.Length != px.Length || qy.Length != px.Length)
                throw new HalconException("VectorToHomMat2d: at least 3 point pairs needed");
            double[][] u = Enumerable.Range(0, px.Length).Select(i => new[] { px.D(i), py.D(i), 1.0 }).ToArray();
            double[] w = Enumerable.Repeat(1.0, px.Length).ToArray();
            double[] a = LeastSquares(u, qx.DArr(), w), b = LeastSquares(u, qy.DArr(), w);
            if (a == null || b == null) throw new HalconException("VectorToHomMat2d: points are collinear");
            homMat2D = a.Concat(b).ToArray();
        }

        static double Direction(HTuple r1, HTuple c1, HTuple r2, HTuple c2) { return Math.Atan2(-(r2.D(0) - r1.D(0)), c2.D(0) - c1.D(0)); }

        /// <summary>From line A to line B, in [-pi, pi].</summary>
        public static void AngleLl(HTuple rowA1, HTuple columnA1, HTuple rowA2, HTuple columnA2, HTuple rowB1, HTuple columnB1, HTuple rowB2, HTuple columnB2, out HTuple angle)
        {
            double t = Direction(rowB1, columnB1, rowB2, columnB2) - Direction(rowA1, columnA1, rowA2, columnA2);
            angle = Math.Atan2(Math.Sin(t), Math.Cos(t));
        }

        public static void AngleLx(HTuple row1, HTuple column1, HTuple row2, HTuple column2, out HTuple angle) { angle = Direction(row1, column1, row2, column2); }

        public static void TupleConcat(HTuple t1, HTuple t2, out HTuple concat) { concat = t1.TupleConcat(t2); }

        public static void TupleLength(HTuple tuple, out HTuple length) { length = tuple.TupleLength(); }

        public static void TupleDeg(HTuple rad, out HTuple deg) { deg = rad.TupleDeg(); }

        /// <summary>The user drags a rectangle with the left button; in image coordinates.</summary>
        public static void DrawRectangle1(HTuple windowHandle, out HTuple row1, out HTuple column1, out HTuple row2, out HTuple column2)
        {
            PointF a, b;
            HWindowControl.Get(windowHandle).Drag('r', out a, out b);
            row1 = (double)Math.Min(a.Y, b.Y); column1 = (double)Math.Min(a.X, b.X);
            row2 = (double)Math.Max(a.Y, b.Y); column2 = (double)Math.Max(a.X, b.X);
        }

        /// <summary>The user drags from the centre to the rim with the left button; in image coordinates.</summary>
        public static void DrawCircle(HTuple windowHandle, out HTuple row, out HTuple column, out HTuple radius)
        {
            PointF a, b;
            HWindowControl.Get(windowHandle).Drag('c', out a, out b);
            row = (double)a.Y; column = (double)a.X;
            radius = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
        }
    }
}
