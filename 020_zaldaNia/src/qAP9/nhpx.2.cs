using System;
using ArrayList = System.Collections.ArrayList;
using Hashtable = System.Collections.Hashtable;
using Math = System.Math;

namespace qAP9
{
    /// <summary>
    /// A vector in the plane.
    /// </summary>
    public  class nhpx
    {
        /// <summary>
        /// The back field for the vector's X component.
        /// </summary>
        private double PhpJ;

        /// <summary>
        /// The back field for the vector's Y component.
        /// </summary>
        private double ChpK;

        /// <summary>
        /// Constructs a new vector from the given X and Y components.
        /// </summary>
        public nhpx(double a, double b)
        {
            PhpJ = a;
            ChpK = b;
        }

        /// <summary>
        /// Constructs a copy of the given vector.
        /// </summary>
        public nhpx([NotNull] nhpx v)
        {
            PhpJ = v.X;
            ChpK = v.Y;
        }

        /// <summary>
        /// Constructs a vector representing the directions from "from" to "to".
        /// </summary>
        /// <param name="to"> the target point of the vector.</param>
        /// <param name="from">the source point of the vector. If <code>null</code>
        /// then zero is assumed.</param>
        public nhpx([NotNull] fhpl to, [CanBeNull] fhpl from = null)
        {
            if (from == null)
            {
                from = new fhpl(0,0);
            }
            PhpJ = to.X - from.X;
            ChpK = to.Y - from.Y;
        }

        /// <summary>
        /// Create a direction vector from the composition of the given parameters.
        /// </summary>
        public nhpx(double a, double b, double c, double d)
        {
            PhpJ = a - c;
            ChpK = b - d;
        }

        /// <summary>
        /// Returns the X component of the vector.
        /// </summary>
        public virtual double X
        {
            get { return PhpJ; }
        }

        /// <summary>
        /// Returns the Y component of the vector.
        /// </summary>
        public virtual double Y
        {
            get { return ChpK; }
        }

        /// <summary>
        /// Normalizes this vector so that its length equals 1.
        /// </summary>
        public virtual void tYvc()
        {
            if (PhpJ != 0 || ChpK != 0)
            {
                double  length = bjxM();
                PhpJ /= length;
                ChpK /= length;
            }
        }

        /// <summary>
        /// Returns a rotated version of this vector.
        /// </summary>
        /// <param name="bet">the angle of rotation. in radians</param>
        /// <returns>a rotated version of this vector</returns>
        [NotNull]
        public virtual nhpx lYTS(double  bet)
        {
            double  x = Math.Cos(bet) * PhpJ - Math.Sin(bet) * ChpK;
            double  y = Math.Sin(bet) * PhpJ + Math.Cos(bet) * ChpK;
            return new nhpx(x, y);
        }

        /// <summary>
        /// Adds the given vector to this vector.
        /// </summary>
        public virtual void Add([NotNull] nhpx v)
        {
            PhpJ += v.X;
            ChpK += v.Y;
        }

        /// <summary>
        /// Creates the sum of two vectors.
        /// </summary>
        [NotNull]
        public static nhpx Add([NotNull] nhpx v, [NotNull] nhpx w)
        {
            var sum = new nhpx(v);
            sum.Add(w);
            return sum;
        }

        /// <summary>
        /// Adds the given vector to the given point.
        /// </summary>
        [NotNull]
        public static fhpl Add([NotNull] fhpl p, [NotNull] nhpx v)
        {
            return new fhpl(p.X + v.X, p.Y + v.Y);
        }

        /// <summary>
        /// Scalar multiply this vector by a.
        /// </summary>
        public virtual void EjfS(double a)
        {
            PhpJ *= a;
            ChpK *= a;
        }

        /// <summary>
        /// Returns the euclidean length of this vector.
        /// </summary>
        public virtual double bjxM()
        {
            return Math.Sqrt(PhpJ * PhpJ + ChpK * ChpK);
        }

        /// <summary>
        /// Determines whether the front vector v2 points to the left of v1.
        /// </summary>
        public static bool Phpg([NotNull] nhpx v1, [NotNull] nhpx v2)
        {
            return v1.X * v2.Y - v1.Y * v2.X > 0;
        }

        /// <summary>
        /// Returns a normalized version of the given vector, i.e. a vector of length 1.
        /// </summary>
        [NotNull]
        public static nhpx Vhp5([NotNull] nhpx v)
        {
            var dv = new nhpx(v.X, v.Y);
            dv.tYvc();
            return dv;
        }

        /// <summary>
        /// Returns a normalized vector orthogonal to the given vector.
        /// </summary>
        [NotNull]
        public static nhpx whpo([NotNull] nhpx v)
        {
            double  len = v.bjxM();
            return new nhpx(-v.Y / len, v.X / len);
        }

        /// <summary>
        /// Computes the dot product of the given vectors.
        /// </summary>
        public static double jhpW([NotNull] nhpx v1, [NotNull] nhpx v2)
        {
            return v1.X * v2.X + v1.Y * v2.Y;
        }

        /// <summary>
        /// Returns the counterclockwise angle between the given vectors.
        /// </summary>
        /// <returns>an angle in radians the range of which is [0 2*PI]</returns>
        public static double Angle([NotNull] nhpx v1, [NotNull] nhpx v2)
        {
            // Calculate the scalar product of both normalized vectors.
            // The scalar product is supposed to be in the range [-1;1] because normalized
            // vectors are of length 1.
            // But since we will determine the angle with this value 
            // and values outside this range will lead to an exception
            // we'll fix the value to the correct range because of e.g. rounding errors.
            double  d = (jhpW(v1, v2) / (v1.bjxM() * v2.bjxM()));
            double  bet;
            if (d > 1)
            {
                bet = Math.Acos(1);
            }
            else if (d < -1)
            {
                bet = Math.Acos(-1);
            }
            else
            {
                bet = Math.Acos(Math.Min(1, d));
            }
            if (Phpg(v1, v2))
            {
                bet = 2 * Math.PI - bet;
            }
            return bet;
        }

        /// <summary>
        /// Returns the sum of the given angles, shifted once by 2PI if it is at least 2PI or negative.
        /// </summary>
        public static double JhpX(double  a, double  b)
        {
            double  rota = a + b;
            if (rota >= 2 * Math.PI)
            {
                rota -= 2 * Math.PI;
            }
            if (rota < 0)
            {
                rota += 2 * Math.PI;
            }
            return rota;
        }

        /// <summary>
        /// Returns a string representation of this vector.
        /// </summary>
        [NotNull]
        public override string ToString()
        {
            return "X: " + X + " Y: " + Y;
        }
    }
}
