// Stand-in for Emgu CV 2.x: conversion of channel values to and from double (saturating and
// rounding half to even, as OpenCV does) for the depths byte, float and double.
using System;

namespace Emgu.CV
{
    internal static class Depth<T>
    {
        internal static readonly Func<T, double> ToDouble;
        internal static readonly Func<double, T> FromDouble;

        static Depth()
        {
            object to, from;
            if (typeof(T) == typeof(byte))
            {
                to = (Func<byte, double>)(v => v);
                from = (Func<double, byte>)ToByte;
            }
            else if (typeof(T) == typeof(float))
            {
                to = (Func<float, double>)(v => v);
                from = (Func<double, float>)(v => (float)v);
            }
            else if (typeof(T) == typeof(double))
            {
                to = (Func<double, double>)(v => v);
                from = (Func<double, double>)(v => v);
            }
            else
            {
                throw new NotSupportedException("Depth " + typeof(T).Name + " is not supported.");
            }
            ToDouble = (Func<T, double>)to;
            FromDouble = (Func<double, T>)from;
        }

        internal static byte ToByte(double v)
        {
            if (!(v > 0))
            {
                return 0;
            }
            return v >= 255 ? (byte)255 : (byte)Math.Round(v);
        }
    }
}
