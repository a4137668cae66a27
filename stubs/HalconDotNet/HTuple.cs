// Stand-in for HALCON's HTuple (MVTec HALCON's .NET library is not to be had here): a tuple of
// long, double and string elements with the conversions, operators and members DALSAREX calls.
using System;
using System.Globalization;
using System.Linq;

namespace HalconDotNet
{
    public class HTuple
    {
        internal readonly object[] E;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        internal HTuple(object[] elements) { E = elements; }
        public HTuple() : this(new object[0]) { }
        public HTuple(HTuple t) : this((object[])t.E.Clone()) { }
        public HTuple(int v) : this(new object[] { (long)v }) { }
        public HTuple(long v) : this(new object[] { v }) { }
        public HTuple(double v) : this(new object[] { v }) { }
        public HTuple(string v) : this(new object[] { v }) { }

        public static implicit operator HTuple(int v) { return new HTuple(v); }
        public static implicit operator HTuple(long v) { return new HTuple(v); }
        public static implicit operator HTuple(double v) { return new HTuple(v); }
        public static implicit operator HTuple(string v) { return new HTuple(v); }
        public static implicit operator HTuple(int[] v) { return new HTuple(v.Select(x => (object)(long)x).ToArray()); }
        public static implicit operator HTuple(long[] v) { return new HTuple(v.Select(x => (object)x).ToArray()); }
        public static implicit operator HTuple(double[] v) { return new HTuple(v.Select(x => (object)x).ToArray()); }
        public static implicit operator HTuple(string[] v) { return new HTuple(v.Select(x => (object)x).ToArray()); }
        public static implicit operator int(HTuple t) { return (int)t.L(0); }
        public static implicit operator long(HTuple t) { return t.L(0); }
        public static implicit operator double(HTuple t) { return t.D(0); }
        public static implicit operator string(HTuple t) { return t.Length == 1 ? Text(t.E[0]) : t.ToString(); }

        public int Length { get { return E.Length; } }
        public string S { get { return Text(E[0]); } }

        internal object At(int i)
        {
            if (i < 0 || i >= E.Length) throw new HalconException("HTuple: index " + i + " out of range (length " + E.Length + ")");
            return E[i];
        }
        internal double D(int i)
        {
            object o = At(i);
            if (o is string) throw new HalconException("HTuple: '" + o + "' is no number");
            return Convert.ToDouble(o, Inv);
        }
        internal long L(int i)
        {
            object o = At(i);
            if (o is string) throw new HalconException("HTuple: '" + o + "' is no number");
            return o is long ? (long)o : (long)(double)o;
        }
        internal double[] DArr() { return Enumerable.Range(0, E.Length).Select(D).ToArray(); }

        static string Text(object o)
        {
            if (o is double) return ((double)o).ToString("R", Inv);
            return Convert.ToString(o, Inv);
        }

        public override string ToString()
        {
            return E.Length == 1 ? Text(E[0]) : "[" + string.Join(",", E.Select(Text)) + "]";
        }

        static HTuple Zip(HTuple a, HTuple b, Func<object, object, object> f)
        {
            if (a.Length == 0 || b.Length == 0) return new HTuple();
            if (a.Length != b.Length && a.Length != 1 && b.Length != 1)
                throw new HalconException("HTuple: lengths " + a.Length + " and " + b.Length + " do not match");
            int n = Math.Max(a.Length, b.Length);
            return new HTuple(Enumerable.Range(0, n).Select(i => f(a.E[a.Length == 1 ? 0 : i], b.E[b.Length == 1 ? 0 : i])).ToArray());
        }

        static object Num(object x, object y, Func<long, long, long> fl, Func<double, double, double> fd)
        {
            if (x is string || y is string) throw new HalconException("HTuple: arithmetic on a string");
            if (x is long && y is long) return fl((long)x, (long)y);
            return fd(Convert.ToDouble(x, Inv), Convert.ToDouble(y, Inv));
        }

        public static HTuple operator +(HTuple a, HTuple b)
        {
            return Zip(a, b, (x, y) => x is string || y is string ? Text(x) + Text(y) : Num(x, y, (p, q) => p + q, (p, q) => p + q));
        }
        public static HTuple operator -(HTuple a, HTuple b) { return Zip(a, b, (x, y) => Num(x, y, (p, q) => p - q, (p, q) => p - q)); }
        public static HTuple operator *(HTuple a, HTuple b) { return Zip(a, b, (x, y) => Num(x, y, (p, q) => p * q, (p, q) => p * q)); }
        public static HTuple operator /(HTuple a, HTuple b)
        {
            return Zip(a, b, (x, y) => Num(x, y, (p, q) => { if (q == 0) throw new HalconException("HTuple: division by zero"); return p / q; }, (p, q) => p / q));
        }

        HTuple Map(Func<double, double> f) { return new HTuple(Enumerable.Range(0, E.Length).Select(i => (object)f(D(i))).ToArray()); }
        static HTuple Bool(bool b) { return new HTuple(b ? 1 : 0); }

        int Compare(HTuple t)
        {
            for (int i = 0; i < Math.Min(Length, t.Length); i++)
            {
                int c = E[i] is string || t.E[i] is string ? string.CompareOrdinal(Text(E[i]), Text(t.E[i])) : D(i).CompareTo(t.D(i));
                if (c != 0) return c;
            }
            return Length.CompareTo(t.Length);
        }

        public HTuple TupleSelect(HTuple index) { return new HTuple(Enumerable.Range(0, index.Length).Select(i => At((int)index.L(i))).ToArray()); }
        public HTuple TupleConcat(HTuple t) { return new HTuple(E.Concat(t.E).ToArray()); }
        public HTuple TupleLength() { return new HTuple(E.Length); }
        public HTuple TupleAdd(HTuple t) { return this + t; }
        public HTuple TupleRad() { return Map(x => x * Math.PI / 180); }
        public HTuple TupleDeg() { return Map(x => x * 180 / Math.PI); }
        public HTuple TupleSin() { return Map(Math.Sin); }
        public HTuple TupleCos() { return Map(Math.Cos); }
        public HTuple TupleAbs() { return new HTuple(E.Select((o, i) => o is long ? (object)Math.Abs((long)o) : Math.Abs(D(i))).ToArray()); }
        public HTuple TupleGreater(HTuple t) { return Bool(Compare(t) > 0); }
        public HTuple TupleLess(HTuple t) { return Bool(Compare(t) < 0); }
        public HTuple TupleGreaterEqual(HTuple t) { return Bool(Compare(t) >= 0); }
        public HTuple TupleEqual(HTuple t) { return Bool(Compare(t) == 0); }
        /// <summary>
        /// Elements go through Convert.ToInt64, so 0.4 counts as 0 and 2.5 as non-zero, and a
        /// non-numeric string throws a .NET exception here. HALCON's tuple_and takes integers only
        /// and reports its own error.
        /// </summary>
        public HTuple TupleAnd(HTuple t) { return Zip(this, t, (x, y) => (object)((Convert.ToInt64(x) != 0 && Convert.ToInt64(y) != 0) ? 1L : 0L)); }
        public HTuple TupleOr(HTuple t) { return Zip(this, t, (x, y) => (object)((Convert.ToInt64(x) != 0 || Convert.ToInt64(y) != 0) ? 1L : 0L)); }
        public HTuple Clone() { return new HTuple(this); }

        /// <summary>Format such as "#.3f" (three decimals), "d", "s" for every element.</summary>
        public HTuple TupleString(HTuple format)
        {
            // Only the precision and the last letter are read, so width and flags are dropped. For
            // "10.3f", dot is 2 and prec is "3", giving the same text as ".3f", whereas HALCON
            // pads to width 10. Any letter other than f, d or e yields the element's plain text.
            string f = format.S;
            char kind = f[f.Length - 1];
            int dot = f.IndexOf('.');
            string prec = dot >= 0 ? f.Substring(dot + 1, f.Length - dot - 2) : "";
            return new HTuple(E.Select((o, i) =>
                (object)(kind == 'f' ? D(i).ToString("F" + (prec == "" ? "6" : prec), Inv)
                       : kind == 'd' ? L(i).ToString(Inv)
                       : kind == 'e' ? D(i).ToString("E" + (prec == "" ? "6" : prec), Inv)
                       : Text(o))).ToArray());
        }

        /// <summary>For-loop condition of HDevelop exports: this is still within end for the step's direction.</summary>
        public bool Continue(HTuple end, HTuple step)
        {
            return step.D(0) >= 0 ? D(0) <= end.D(0) : D(0) >= end.D(0);
        }
    }
}
