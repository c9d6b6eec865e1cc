// Stand-in for Microsoft Solver Foundation's Rational (Microsoft.SolverFoundation.Common): a number
// held as a double, with the infinities used as open bounds. The models it carries are solved by
// SCIP through OR-Tools (see SolverFoundation.Solvers.cs).
using System;

namespace Microsoft.SolverFoundation.Common
{
    public struct Rational
    {
        /// <summary>
        /// Kept as a double, so values round as doubles do, unlike Solver Foundation's Rational,
        /// which holds exact fractions of unbounded size.
        /// </summary>
        private readonly double value;

        private Rational(double value)
        {
            this.value = value;
        }

        public static Rational PositiveInfinity
        {
            get { return new Rational(double.PositiveInfinity); }
        }

        public static Rational NegativeInfinity
        {
            get { return new Rational(double.NegativeInfinity); }
        }

        public double ToDouble()
        {
            return value;
        }

        public static implicit operator Rational(int value)
        {
            return new Rational(value);
        }

        public static implicit operator Rational(double value)
        {
            return new Rational(value);
        }

        public static explicit operator double(Rational r)
        {
            return r.value;
        }

        public static bool operator ==(Rational a, Rational b)
        {
            return a.value == b.value;
        }

        public static bool operator !=(Rational a, Rational b)
        {
            return a.value != b.value;
        }

        public override bool Equals(object obj)
        {
            return obj is Rational && ((Rational)obj).value == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
