namespace Core.Utils.ZenneVik
{
    /// <summary>
    /// An exact rational number, kept reduced with the sign in the numerator. Used for frame
    /// rates, so that device intervals can be brought to one common denominator.
    /// </summary>
    public class Fraction
    {
        public long Numerator { get; private set; }

        public long Denominator { get; private set; }

        /// <summary>
        /// Throws a FractionException for a zero denominator.
        /// </summary>
        public Fraction(long numerator, long denominator)
        {
            if (denominator == 0)
                throw new FractionException("Denominator cannot be zero");

            if (denominator < 0)
            {
                numerator = -numerator;
                denominator = -denominator;
            }

            long gcd = Gcd(System.Math.Abs(numerator), denominator);
            Numerator = numerator / gcd;
            Denominator = denominator / gcd;
        }

        public double ToDouble()
        {
            return (double)Numerator / Denominator;
        }

        public static explicit operator double(Fraction fraction)
        {
            return fraction.ToDouble();
        }

        public static Fraction operator *(Fraction left, Fraction right)
        {
            return new Fraction(left.Numerator * right.Numerator, left.Denominator * right.Denominator);
        }

        public static double operator *(Fraction left, double right)
        {
            return left.ToDouble() * right;
        }

        /// <summary>
        /// Dividing by a zero fraction throws a FractionException.
        /// </summary>
        public static Fraction operator /(Fraction left, Fraction right)
        {
            return new Fraction(left.Numerator * right.Denominator, left.Denominator * right.Numerator);
        }

        private static long Gcd(long a, long b)
        {
            while (b != 0)
            {
                long t = a % b;
                a = b;
                b = t;
            }
            return a == 0 ? 1 : a;
        }
    }
}
