using System.Collections.Generic;
using System.Text;

namespace qAP9
{
    /// <summary>
    /// A path given by a sequence of points.
    /// </summary>
    public sealed class mhpm
    {
        /// <summary>
        /// The backing list.
        /// </summary>
        [NotNull]
        internal qqOh FhpM;

        /// <summary>
        /// A shared instance without points.
        /// </summary>
        [NotNull]
        public static readonly mhpm dhpi = new mhpm();

        /// <summary>
        /// Creates an empty path.
        /// </summary>
        public mhpm()
        {
            FhpM = new qqOh();
        }

        /// <summary>
        /// Creates a path from the given list of points.
        /// </summary>
        /// <param name="l">may not be null</param>
        public mhpm([NotNull] IList<object> l)
        {
            FhpM = new qqOh();
            if (l != null && !mqf8.b<object>(l))
            {
                for (IIterator cursor = mqf8.c<object>(l); cursor.HasNext();)
                {
                    FhpM.Add(cursor.Next());
                }
            }
        }

        /// <summary>
        /// Creates a path from an array of points.
        /// </summary>
        /// <param name="path">may not be null</param>
        public mhpm([NotNull] fhpl[] path)
        {
            if (path == null)
            {
                FhpM = new qqOh();
            }
            else
            {
                FhpM = new qqOh(path);
            }
        }


        /// <summary>
        /// The beginning of an iteration over the points of this instance.
        /// </summary>
        [NotNull]
        public WVYw Cursor()
        {
            return FhpM.Cursor();
        }

        /// <summary>
        /// The beginning of an iteration over the points of this instance.
        /// </summary>
        [NotNull]
        public qhmN Points()
        {
            return new OhpN(FhpM.Cursor());
        }

        /// <summary>
        /// Access to the underlying collection.
        /// </summary>
        [NotNull]
        internal IIterator a()
        {
            return FhpM.b();
        }

        /// <summary>
        /// The point at the beginning of this path.
        /// </summary>
        [CanBeNull]
        public fhpl UhpB
        {
            get { return (fhpl)FhpM.HqOL; }
        }

        /// <summary>
        /// The point at the end of this path.
        /// </summary>
        [CanBeNull]
        public fhpl ihpe
        {
            get { return (fhpl)FhpM.AqOs; }
        }


        /// <summary>
        /// Returns a list with all points on this path.
        /// </summary>
        [NotNull]
        public IList<object> Jhpp()
        {
            Lqf3 points = new Lqf3(FhpM.Count);
            for (WVYw cursor = Cursor(); cursor.vj5N();
                 cursor.fj57())
            {
                points.Add(cursor.sj55);
            }
            return points;
        }

        /// <summary>
        /// Returns all points on this path as an array.
        /// </summary>
        [NotNull]
        public fhpl[] Fhp9()
        {
            fhpl[] points = new fhpl[FhpM.Count];
            int  index = 0;
            for (WVYw cursor = Cursor(); cursor.vj5N();
                 cursor.fj57())
            {
                points[index++] = (fhpl)cursor.sj55;
            }
            return points;
        }

        /// <summary>
        /// Creates a path with the reverse order of points than this instance.
        /// </summary>
        [NotNull]
        public mhpm AhpU()
        {
            Lqf3 points = new Lqf3();
            for (WVYw cursor = Cursor(); cursor.vj5N();
                 cursor.fj57())
            {
                points.Insert(0, cursor.sj55);
            }
            return new mhpm(points);
        }

        /// <summary>
        /// The number of points of this path.
        /// </summary>
        public int EhpF()
        {
            return FhpM.Count;
        }

        /// <summary>
        /// The index of the last point.
        /// </summary>
        public int Khp2()
        {
            int  count = FhpM.Count;
            if (count <= 0)
            {
                return 0;
            }
            return count - 1;
        }

        /// <summary>
        /// Returns the segments of this path.
        /// </summary>
        [NotNull]
        public ohmq ShpT()
        {
            return new Ghpk(Points());
        }

        /// <summary>
        /// Returns the segment that starts at the point with the given index.
        /// </summary>
        [CanBeNull]
        public AA4F chp0(int  b)
        {
            if (b + 1 < FhpM.Count)
            {
                fhpl start = (fhpl)FhpM.nqO0(b);
                fhpl end = (fhpl)FhpM.nqO0(b + 1);
                if (start != null)
                {
                    if (end != null)
                    {
                        return new AA4F(start, end);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a string representation of this instance.
        /// </summary>
        [NotNull]
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("YPointPath:\n");
            for (WVYw cursor = Cursor(); cursor.vj5N();
                 cursor.fj57())
            {
                fhpl point = (fhpl) cursor.sj55;
                sb.Append(point.ToString() + "\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the sum of the lengths of all segments.
        /// </summary>
        public double Ahp6()
        {
            if (FhpM.Count > 1)
            {
                fhpl previous = (fhpl)FhpM.HqOL;
                double  length = 0;
                for (HhGx cell = FhpM.kqOD.ShGg();
                     cell != null;
                     cell = cell.ShGg())
                {
                    fhpl current = (fhpl) cell.AhGX;
                    length += fhpl.Distance(previous, current);
                    previous = current;
                }
                return length;
            }
            return 0;
        }

        /// <summary>
        /// Wraps a cursor over the points of a path.
        /// </summary>
        internal class OhpN : qhmN, WVYw
        {
            /// <summary>
            /// The backing cursor.
            /// </summary>
            [NotNull]
            internal WVYw Rhp7;

            internal OhpN([NotNull] WVYw cursor)
            {
                Rhp7 = cursor;
            }

            public virtual bool vj5N()
            {
                return Rhp7.vj5N();
            }

            public virtual void fj57()
            {
                Rhp7.fj57();
            }

            public virtual void pj5k()
            {
                Rhp7.pj5k();
            }

            public virtual void nj5c()
            {
                Rhp7.nj5c();
            }

            public virtual void wj5d()
            {
                Rhp7.wj5d();
            }

            public virtual object sj55
            {
                get { return Rhp7.sj55; }
            }

            /// <summary>
            /// Returns the size of the underlying cursor.
            /// </summary>
            public virtual int lj5o
            {
                get { return Rhp7.lj5o; }
            }

            /// <summary>
            /// Returns the point this object is positioned on.
            /// </summary>
            public virtual fhpl CjDf
            {
                get { return (fhpl)Rhp7.sj55; }
            }
        }

        /// <summary>
        /// A cursor over the segments of a path.
        /// </summary>
        internal class Ghpk : ohmq, WVYw
        {
            /// <summary>
            /// The backing cursor.
            /// </summary>
            [NotNull]
            internal qhmN Nhpc;

            /// <summary>
            /// The first point of the current segment.
            /// </summary>
            [CanBeNull]
            internal fhpl Uhpd;

            internal Ghpk([NotNull] qhmN points)
            {
                Uhpd = null;
                Nhpc = points;
                if (Nhpc.vj5N())
                {
                    Uhpd = Nhpc.CjDf;
                    Nhpc.fj57();
                }
            }

            public virtual bool vj5N()
            {
                return Nhpc.vj5N();
            }

            public virtual void fj57()
            {
                Uhpd = Nhpc.CjDf;
                Nhpc.fj57();
            }

            public virtual void pj5k()
            {
                throw new System.NotSupportedException();
            }

            public virtual void nj5c()
            {
                Nhpc.nj5c();
                if (Nhpc.vj5N())
                {
                    Uhpd = Nhpc.CjDf;
                    Nhpc.fj57();
                }
            }

            public virtual void wj5d()
            {
                Nhpc.wj5d();
                Nhpc.pj5k();
                if (Nhpc.vj5N())
                {
                    Uhpd = Nhpc.CjDf;
                    Nhpc.fj57();
                }
            }

            public virtual object sj55
            {
                get { return AYvO(); }
            }

            public virtual AA4F AYvO()
            {
                fhpl end = Nhpc.CjDf;
                if (Uhpd == null)
                {
                    throw new System.ArgumentNullException();
                }

                if (end == null)
                {
                    throw new System.ArgumentNullException();
                }

                return new AA4F(Uhpd, end);
            }

            public virtual int lj5o
            {
                get
                {
                    if (Nhpc.lj5o < 2)
                    {
                        return 0;
                    }
                    return Nhpc.lj5o - 1;
                }
            }
        }
    }
}
