// Stand-in for HALCON's HOperatorSet (MVTec HALCON's .NET library is not to be had here): shape-based
// matching. A model is the template's edge points (gradient at least Contrast) with their gradient
// directions, around the centre of gravity of the template's domain, on each level of an image
// pyramid. The score of a pose is the mean agreement of the model's directions with the image's
// gradient directions there (with polarity); the search runs over the whole angle range on the top
// level and follows the candidates down the pyramid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        sealed class ShapeLevel
        {
            public double[] R, C, GR, GC;
            public double RMax;
        }

        sealed class ShapeModel
        {
            public ShapeLevel[] Levels;
            public double MinContrast;
        }

        /// <summary>One pyramid level: grey values, domain mask, unit gradient directions (0 below MinContrast).</summary>
        sealed class Level
        {
            public int W, H;
            public float[] G, NR, NC;
            public bool[] Dom;
        }

        static readonly Dictionary<long, ShapeModel> Models = new Dictionary<long, ShapeModel>();
        static long nextModel = 1;

        static Level FromImage(Img img)
        {
            var dom = new bool[img.W * img.H];
            foreach (int[] run in img.Domain.Runs())
                for (int c = run[1]; c <= run[2]; c++) dom[run[0] * img.W + c] = true;
            return new Level { W = img.W, H = img.H, G = img.P.Select(b => (float)b).ToArray(), Dom = dom };
        }

        /// <summary>Half size: grey values averaged over 2x2; in the domain where all four (all = true) or any of them are.</summary>
        static Level Down(Level a, bool all)
        {
            int w = a.W / 2, h = a.H / 2;
            var l = new Level { W = w, H = h, G = new float[w * h], Dom = new bool[w * h] };
            for (int r = 0; r < h; r++)
                for (int c = 0; c < w; c++)
                {
                    int i = 2 * r * a.W + 2 * c;
                    l.G[r * w + c] = (a.G[i] + a.G[i + 1] + a.G[i + a.W] + a.G[i + a.W + 1]) / 4;
                    l.Dom[r * w + c] = all ? a.Dom[i] && a.Dom[i + 1] && a.Dom[i + a.W] && a.Dom[i + a.W + 1]
                                           : a.Dom[i] || a.Dom[i + 1] || a.Dom[i + a.W] || a.Dom[i + a.W + 1];
                }
            return l;
        }

        /// <summary>Sobel gradients (in grey values per pixel); returns the amplitudes and keeps the unit directions.</summary>
        static float[] Gradients(Level l, double minContrast)
        {
            int w = l.W;
            var mag = new float[w * l.H];
            l.NR = new float[w * l.H];
            l.NC = new float[w * l.H];
            for (int r = 1; r < l.H - 1; r++)
                for (int c = 1; c < w - 1; c++)
                {
                    int i = r * w + c;
                    float gc = (l.G[i - w + 1] + 2 * l.G[i + 1] + l.G[i + w + 1] - l.G[i - w - 1] - 2 * l.G[i - 1] - l.G[i + w - 1]) / 4;
                    float gr = (l.G[i + w - 1] + 2 * l.G[i + w] + l.G[i + w + 1] - l.G[i - w - 1] - 2 * l.G[i - w] - l.G[i - w + 1]) / 4;
                    mag[i] = (float)Math.Sqrt(gr * gr + gc * gc);
                    if (mag[i] >= minContrast && mag[i] > 0) { l.NR[i] = gr / mag[i]; l.NC[i] = gc / mag[i]; }
                }
            return mag;
        }

        static double ToLevel(double x, int level) { return (x - ((1 << level) - 1) / 2.0) / (1 << level); }

        /// <summary>
        /// This stub ignores angleStart, angleExtent, angleStep, optimization and metric, and reads
        /// only the first value of contrast. Its model always scores with polarity, whereas
        /// HALCON's 'ignore_global_polarity' and 'ignore_local_polarity' metrics also match edges
        /// whose contrast is reversed.
        /// </summary>
        public static void CreateShapeModel(HObject template, HTuple numLevels, HTuple angleStart, HTuple angleExtent, HTuple angleStep, HTuple optimization, HTuple metric, HTuple contrast, HTuple minContrast, out HTuple modelID)
        {
            Img img = template.One<Img>("CreateShapeModel");
            double r0, c0;
            img.Domain.Center(out r0, out c0);
            var model = new ShapeModel { MinContrast = minContrast.D(0) };
            var levels = new List<ShapeLevel>();
            Level l = FromImage(img);
            for (int k = 0; k < Math.Max(1, numLevels.L(0)); k++, l = Down(l, true))
            {
                float[] mag = Gradients(l, model.MinContrast);
                double orr = ToLevel(r0, k), oc = ToLevel(c0, k);
                var idx = Enumerable.Range(0, mag.Length).Where(i => l.Dom[i] && mag[i] >= contrast.D(0) && l.NR[i] * l.NR[i] + l.NC[i] * l.NC[i] > 0).ToList();
                if (idx.Count > 400) idx = idx.Where((i, n) => n % (idx.Count / 400 + 1) == 0).ToList();
                if (idx.Count < 8) break;
                var s = new ShapeLevel
                {
                    R = idx.Select(i => i / l.W - orr).ToArray(), C = idx.Select(i => i % l.W - oc).ToArray(),
                    GR = idx.Select(i => (double)l.NR[i]).ToArray(), GC = idx.Select(i => (double)l.NC[i]).ToArray(),
                };
                s.RMax = Math.Max(1, s.R.Select((r, i) => Math.Sqrt(r * r + s.C[i] * s.C[i])).Max());
                levels.Add(s);
            }
            if (levels.Count == 0) throw new HalconException("CreateShapeModel: too few edge points in the template (contrast " + contrast.D(0) + ")");
            model.Levels = levels.ToArray();
            lock (Models) { modelID = nextModel; Models[nextModel++] = model; }
        }

        static ShapeModel FindModel(HTuple modelID, string op)
        {
            ShapeModel m;
            lock (Models)
                if (modelID == null || modelID.Length != 1 || !Models.TryGetValue(modelID.L(0), out m))
                    throw new HalconException(op + ": no such shape model");
            return m;
        }

        /// <summary>Mean agreement of the model's directions at the pose with the image's; stops early below 'stop'.</summary>
        static double Score(ShapeLevel s, Level l, double row, double col, double phi, double stop)
        {
            double cos = Math.Cos(phi), sin = Math.Sin(phi), sum = 0;
            int n = s.R.Length;
            for (int k = 0; k < n; k++)
            {
                int r = (int)Math.Round(row + cos * s.R[k] - sin * s.C[k]), c = (int)Math.Round(col + sin * s.R[k] + cos * s.C[k]);
                if (r >= 0 && r < l.H && c >= 0 && c < l.W)
                {
                    int i = r * l.W + c;
                    sum += (cos * s.GR[k] - sin * s.GC[k]) * l.NR[i] + (sin * s.GR[k] + cos * s.GC[k]) * l.NC[i];
                }
                if (sum + (n - k - 1) < stop * n) return -1;
            }
            return sum / n;
        }

        /// <summary>The best pose near (row, col, phi) within +-range pixels and +-steps angle steps; sub-pixel by parabolas when fine.</summary>
        static double[] Refine(ShapeLevel s, Level l, double[] pose, int range, int steps, double step, bool fine)
        {
            double[] best = null;
            for (int dr = -range; dr <= range; dr++)
                for (int dc = -range; dc <= range; dc++)
                    for (int da = -steps; da <= steps; da++)
                    {
                        double r = Math.Round(pose[0]) + dr, c = Math.Round(pose[1]) + dc, a = pose[2] + da * step;
                        double sc = Score(s, l, r, c, a, -2);
                        if (best == null || sc > best[3]) best = new[] { r, c, a, sc };
                    }
            if (!fine) return best;
            for (int it = 0; it < 3; it++)
            {
                double a0 = best[2], h = step / (2 << it);
                double sm = Score(s, l, best[0], best[1], a0 - h, -2), sp = Score(s, l, best[0], best[1], a0 + h, -2);
                if (sm > best[3]) best = new[] { best[0], best[1], a0 - h, sm };
                if (sp > best[3]) best = new[] { best[0], best[1], a0 + h, sp };
            }
            Func<double, double, double, double> vertex = (m, z, p) => { double d = m - 2 * z + p; return d < 0 ? Math.Max(-0.5, Math.Min(0.5, (m - p) / (2 * d))) : 0; };
            double a1 = step / 16;
            double offR = vertex(Score(s, l, best[0] - 1, best[1], best[2], -2), best[3], Score(s, l, best[0] + 1, best[1], best[2], -2));
            double offC = vertex(Score(s, l, best[0], best[1] - 1, best[2], -2), best[3], Score(s, l, best[0], best[1] + 1, best[2], -2));
            double offA = vertex(Score(s, l, best[0], best[1], best[2] - a1, -2), best[3], Score(s, l, best[0], best[1], best[2] + a1, -2));
            return new[] { best[0] + offR, best[1] + offC, best[2] + offA * a1, best[3] };
        }

        /// <summary>Fraction of a model circle covered by another at distance d.</summary>
        static double Overlap(double d, double rad)
        {
            if (d >= 2 * rad) return 0;
            return (2 * rad * rad * Math.Acos(d / (2 * rad)) - d / 2 * Math.Sqrt(4 * rad * rad - d * d)) / (Math.PI * rad * rad);
        }

        /// <summary>
        /// This stub ignores greediness and subPixel. The top level is searched exhaustively, and
        /// every match is refined to a sub-pixel position and angle on the finest level, whereas in
        /// HALCON subPixel 'none' returns whole-pixel positions.
        /// </summary>
        public static void FindShapeModel(HObject image, HTuple modelID, HTuple angleStart, HTuple angleExtent, HTuple minScore, HTuple numMatches, HTuple maxOverlap, HTuple subPixel, HTuple numLevels, HTuple greediness, out HTuple row, out HTuple column, out HTuple angle, out HTuple score)
        {
            ShapeModel m = FindModel(modelID, "FindShapeModel");
            Img img = image.One<Img>("FindShapeModel");
            int top = (numLevels.L(0) <= 0 ? m.Levels.Length : Math.Min(m.Levels.Length, (int)numLevels.L(0))) - 1;
            var pyr = new List<Level> { FromImage(img) };
            while (pyr.Count <= top && pyr[pyr.Count - 1].W >= 32 && pyr[pyr.Count - 1].H >= 32) pyr.Add(Down(pyr[pyr.Count - 1], false));
            top = pyr.Count - 1;
            foreach (Level l in pyr) Gradients(l, m.MinContrast);
            double min = minScore.D(0), a0 = angleStart.D(0), ext = angleExtent.D(0);

            // top level: every position of the domain, every angle step
            ShapeLevel st = m.Levels[top];
            Level lt = pyr[top];
            double stepTop = 1 / st.RMax;
            var cands = new List<double[]>();
            for (int i = 0; i < lt.Dom.Length; i++)
                if (lt.Dom[i])
                    for (double a = a0; a <= a0 + ext + 1e-9; a += stepTop)
                    {
                        double sc = Score(st, lt, i / lt.W, i % lt.W, a, 0.7 * min);
                        if (sc >= 0.7 * min) cands.Add(new double[] { i / lt.W, i % lt.W, a, sc });
                    }
            var seeds = new List<double[]>();
            foreach (double[] c in cands.OrderByDescending(x => x[3]))
                if (seeds.Count < 60 && !seeds.Any(x => Math.Abs(x[0] - c[0]) + Math.Abs(x[1] - c[1]) <= 2)) seeds.Add(c);

            // down the pyramid
            var found = new List<double[]>();
            foreach (double[] seed in seeds)
            {
                double[] pose = seed;
                double step = stepTop;
                for (int k = top - 1; k >= 0; k--)
                {
                    double stepK = 1 / m.Levels[k].RMax;
                    pose = Refine(m.Levels[k], pyr[k], new[] { 2 * pose[0] + 0.5, 2 * pose[1] + 0.5, pose[2] }, 2, (int)Math.Ceiling(step / stepK), stepK, k == 0);
                    step = stepK;
                }
                if (top == 0) pose = Refine(m.Levels[0], pyr[0], pose, 1, 1, stepTop, true);
                int pr = (int)Math.Round(pose[0]), pc = (int)Math.Round(pose[1]);
                if (pose[3] >= min && pr >= 0 && pr < img.H && pc >= 0 && pc < img.W && pyr[0].Dom[pr * img.W + pc]) found.Add(pose);
            }

            var result = new List<double[]>();
            foreach (double[] f in found.OrderByDescending(x => x[3]))
            {
                if (result.Any(x => Overlap(Math.Sqrt(Math.Pow(x[0] - f[0], 2) + Math.Pow(x[1] - f[1], 2)), m.Levels[0].RMax) > maxOverlap.D(0))) continue;
                if (numMatches.L(0) > 0 && result.Count >= numMatches.L(0)) break;
                result.Add(f);
            }
            row = result.Select(x => x[0]).ToArray();
            column = result.Select(x => x[1]).ToArray();
            angle = result.Select(x => ((x[2] - a0) % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI) + a0).ToArray();
            score = result.Select(x => Math.Min(1, x[3])).ToArray();
        }

        /// <summary>The model's edge points on level 1 as short contour pieces across their gradient, around (0, 0).</summary>
        public static void GetShapeModelContours(out HObject modelContours, HTuple modelID, HTuple level)
        {
            // The level argument is ignored here, so contours always come from the finest level,
            // while HALCON returns those of the requested pyramid level.
            ShapeLevel s = FindModel(modelID, "GetShapeModelContours").Levels[0];
            modelContours = Objects(s.R.Select((r, k) => (Iconic)new Xld(new[] { r + s.GC[k] * 0.7, r - s.GC[k] * 0.7 }, new[] { s.C[k] - s.GR[k] * 0.7, s.C[k] + s.GR[k] * 0.7 })));
        }

        public static void ClearShapeModel(HTuple modelID)
        {
            FindModel(modelID, "ClearShapeModel");
            lock (Models) Models.Remove(modelID.L(0));
        }

        /// <summary>The stand-in's model file: "shape_model MinContrast", then per level "level n" and n lines "row column gradient_row gradient_column".</summary>
        public static void WriteShapeModel(HTuple modelID, HTuple fileName)
        {
            ShapeModel m = FindModel(modelID, "WriteShapeModel");
            var lines = new List<string> { "shape_model " + m.MinContrast.ToString("R", Inv) };
            foreach (ShapeLevel s in m.Levels)
            {
                lines.Add("level " + s.R.Length);
                lines.AddRange(s.R.Select((r, k) => string.Join(" ", new[] { r, s.C[k], s.GR[k], s.GC[k] }.Select(v => v.ToString("R", Inv)))));
            }
            File.WriteAllLines(LocalPath(fileName), lines);
        }

        public static void ReadShapeModel(HTuple fileName, out HTuple modelID)
        {
            string[] lines = ReadLines(fileName, "ReadShapeModel");
            if (lines.Length == 0 || !lines[0].StartsWith("shape_model ")) throw new HalconException("ReadShapeModel: no shape model file");
            var m = new ShapeModel { MinContrast = double.Parse(lines[0].Substring(12), Inv) };
            var levels = new List<ShapeLevel>();
            for (int i = 1; i < lines.Length && lines[i].StartsWith("level ");)
            {
                int n = int.Parse(lines[i].Substring(6), Inv);
                double[][] v = lines.Skip(i + 1).Take(n).Select(x => x.Split(' ').Select(t => double.Parse(t, Inv)).ToArray()).ToArray();
                var s = new ShapeLevel { R = v.Select(x => x[0]).ToArray(), C = v.Select(x => x[1]).ToArray(), GR = v.Select(x => x[2]).ToArray(), GC = v.Select(x => x[3]).ToArray() };
                s.RMax = Math.Max(1, s.R.Select((r, k) => Math.Sqrt(r * r + s.C[k] * s.C[k])).Max());
                levels.Add(s);
                i += n + 1;
            }
            m.Levels = levels.ToArray();
            lock (Models) { modelID = nextModel; Models[nextModel++] = m; }
        }
    }
}
