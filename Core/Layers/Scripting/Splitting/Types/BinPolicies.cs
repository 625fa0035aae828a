/*
 * Supplies the arithmetic that NumericalBin needs for int, short, float, double and decimal,
 * because generic code cannot apply operators to T directly. Each member is an explicit interface
 * implementation, so it can only be reached through an INumericalBinPolicy<T> reference, which is
 * how NumericalBin holds it.
 */
using System;

namespace Core.Layers.Scripting.Splitting.Types
{
    public class BinPolicies : INumericalBinPolicy<int>, INumericalBinPolicy<double>, INumericalBinPolicy<float>, INumericalBinPolicy<decimal>, INumericalBinPolicy<short>
    {
        /// <summary>
        /// Within is half-open: l is inside and r is not. Adjacent bins such as [0,10) and [10,20)
        /// therefore never both claim 10.
        /// </summary>
        bool INumericalBinPolicy<int>.Within(int l, int m, int r) { return m >= l && m < r; }
        bool INumericalBinPolicy<double>.Within(double l, double m, double r) { return m >= l && m < r; }
        bool INumericalBinPolicy<float>.Within(float l, float m, float r) { return m >= l && m < r; }
        bool INumericalBinPolicy<decimal>.Within(decimal l, decimal m, decimal r) { return m >= l && m < r; }
        bool INumericalBinPolicy<short>.Within(short l, short m, short r) { return m >= l && m < r; }

        int INumericalBinPolicy<int>.Add(int l, int r) { return l + r; }
        double INumericalBinPolicy<double>.Add(double l, double r) { return l + r; }
        float INumericalBinPolicy<float>.Add(float l, float r) { return l + r; }
        decimal INumericalBinPolicy<decimal>.Add(decimal l, decimal r) { return l + r; }
        /// <summary>
        /// The sum of two shorts is computed as an int and narrowed back. For example, 30000 +
        /// 10000 = 40000 does not fit and wraps to -25536 in an unchecked context.
        /// </summary>
        short INumericalBinPolicy<short>.Add(short l, short r) { return (short)(l + r); }

        /// <summary>
        /// IncreaseBoundry moves the maximum just past itself so that the half-open last bin still
        /// holds it. It adds whole steps for the integer types and decimal, and 0.0001 for float
        /// and double. Example: max 17 gives Stop 18.
        /// </summary>
        int INumericalBinPolicy<int>.IncreaseBoundry(int l) { return l + 1; }
        double INumericalBinPolicy<double>.IncreaseBoundry(double l) { return l + 0.0001; }
        float INumericalBinPolicy<float>.IncreaseBoundry(float l) { return l + 0.0001f; }
        decimal INumericalBinPolicy<decimal>.IncreaseBoundry(decimal l) { return ++l; }
        short INumericalBinPolicy<short>.IncreaseBoundry(short l) { return (short)(l + 1); }

        /// <summary>
        /// MinValue and MaxValue seed Initial's search with the opposite extremes, so the first
        /// readable value replaces both.
        /// </summary>
        int INumericalBinPolicy<int>.MinValue() { return int.MinValue; }
        double INumericalBinPolicy<double>.MinValue() { return double.MinValue; }
        float INumericalBinPolicy<float>.MinValue() { return float.MinValue; }
        decimal INumericalBinPolicy<decimal>.MinValue() { return decimal.MinValue; }
        short INumericalBinPolicy<short>.MinValue() { return short.MinValue; }

        int INumericalBinPolicy<int>.MaxValue() { return int.MaxValue; }
        double INumericalBinPolicy<double>.MaxValue() { return double.MaxValue; }
        float INumericalBinPolicy<float>.MaxValue() { return float.MaxValue; }
        decimal INumericalBinPolicy<decimal>.MaxValue() { return decimal.MaxValue; }
        short INumericalBinPolicy<short>.MaxValue() { return short.MaxValue; }

        int INumericalBinPolicy<int>.CompareTo(int l, int r) { return l.CompareTo(r); }
        int INumericalBinPolicy<double>.CompareTo(double l, double r) { return l.CompareTo(r); }
        int INumericalBinPolicy<float>.CompareTo(float l, float r) { return l.CompareTo(r); }
        int INumericalBinPolicy<decimal>.CompareTo(decimal l, decimal r) { return l.CompareTo(r); }
        int INumericalBinPolicy<short>.CompareTo(short l, short r) { return l.CompareTo(r); }
    }
}
