/*
 * A static factory for IComparer<object> instances that sort edges and other objects. The edge
 * comparers read an int or a double from an IDataProvider for each edge's Source or Target. The
 * others read the provider's value for the object itself, or compare IComparable values directly
 * or through the provider. All int and double ordering goes through the two three-way helpers at
 * the end, so these comparers sort ascending.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
namespace qAP9
{
    public static partial class aA0I
    {
        /// <summary>
        /// Compares the objects themselves: x must implement IComparable or the cast throws
        /// InvalidCastException, and y is passed to its CompareTo unchanged.
        /// </summary>
        private sealed class NaturalComparer : rhuD, IComparer<object>, pA6A
        {
            public int Compare(object x, object y)
            {
                return ((IComparable)x).CompareTo(y);
            }
        }
        /// <summary>
        /// Sorts edges by the int the provider returns for their source nodes; edges with equal
        /// values compare as 0.
        /// </summary>
        private class SourceIntComparer : IComparer<object>
        {
            internal IDataProvider dataProvider;

            public SourceIntComparer(IDataProvider dataProvider)
            {
                this.dataProvider = dataProvider;
            }
            public virtual int Compare(object x, object y)
            {
                rAp6 source = ((Edge)x).Source;
                rAp6 source2 = ((Edge)y).Source;
                return aA0I.a(dataProvider.GetInt(source), dataProvider.GetInt(source2));
            }
        }
        /// <summary>
        /// Same as SourceIntComparer, but keyed on each edge's target node.
        /// </summary>
        private class TargetIntComparer : IComparer<object>
        {
            internal IDataProvider dataProvider;
            public TargetIntComparer(IDataProvider dataProvider)
            {
                this.dataProvider = dataProvider;
            }
            public virtual int Compare(object x, object y)
            {
                rAp6 target = ((Edge)x).Target;
                rAp6 target2 = ((Edge)y).Target;
                return aA0I.a(dataProvider.GetInt(target), dataProvider.GetInt(target2));
            }
        }
        /// <summary>
        /// Double counterpart of SourceIntComparer; the ordering follows uA6H, so a NaN compares as
        /// equal to any value.
        /// </summary>
        private class SourceDoubleComparer : IComparer<object>
        {
            internal IDataProvider dataProvider;
            public SourceDoubleComparer(IDataProvider dataProvider)
            {
                this.dataProvider = dataProvider;
            }
            public virtual int Compare(object x, object y)
            {
                rAp6 source = ((Edge)x).Source;
                rAp6 source2 = ((Edge)y).Source;
                return aA0I.uA6H(dataProvider.GetDouble(source), dataProvider.GetDouble(source2));
            }
        }
        private class TargetDoubleComparer : IComparer<object>
        {
            internal IDataProvider dataProvider;
            public TargetDoubleComparer(IDataProvider dataProvider)
            {
                this.dataProvider = dataProvider;
            }
            public virtual int Compare(object x, object y)
            {
                rAp6 target = ((Edge)x).Target;
                rAp6 target2 = ((Edge)y).Target;
                return aA0I.uA6H(dataProvider.GetDouble(target), dataProvider.GetDouble(target2));
            }
        }
        /// <summary>
        /// Looks up doubles for x and y directly, so the compared objects need not be edges.
        /// </summary>
        private class DoubleComparer : IComparer<object>
        {
            internal IDataProvider dataProvider;
            public DoubleComparer(IDataProvider dataProvider)
            {
                this.dataProvider = dataProvider;
            }
            public virtual int Compare(object x, object y)
            {
                return aA0I.uA6H(dataProvider.GetDouble(x), dataProvider.GetDouble(y));
            }
        }
        /// <summary>
        /// Looks up ints for x and y directly rather than through an edge's endpoint.
        /// </summary>
        private class IntComparer : IComparer<object>
        {
            internal IDataProvider dataProvider;
            public IntComparer(IDataProvider nodeIdProvider)
            {
                dataProvider = nodeIdProvider;
            }
            public virtual int Compare(object x, object y)
            {
                return aA0I.a(dataProvider.GetInt(x), dataProvider.GetInt(y));
            }
        }
        /// <summary>
        /// Compares the provider's values for x and y through IComparable; the value for x must be
        /// non-null and comparable, or the cast or the call fails.
        /// </summary>
        private class ComparableValueComparer : IComparer<object>, pA6A
        {
            internal IDataProvider dataProvider;
            public ComparableValueComparer(IDataProvider dataProvider)
            {
                this.dataProvider = dataProvider;
            }
            public virtual int Compare(object x, object y)
            {
                IComparable comparable = (IComparable)dataProvider.Get(x);
                IComparable other = (IComparable)dataProvider.Get(y);
                return comparable.CompareTo(other);
            }
        }
        /// <summary>
        /// Each factory method returns a new comparer that holds the given provider. The provider
        /// is read on every comparison, so later changes to its values change the order.
        /// </summary>
        [NotNull]
        public static IComparer<object> YA0f([NotNull] IDataProvider dp)
        {
            return new aA0I.SourceIntComparer(dp);
        }
        [NotNull]
        public static IComparer<object> yA0w([NotNull] IDataProvider dp)
        {
            return new aA0I.TargetIntComparer(dp);
        }
        [NotNull]
        public static IComparer<object> xA0Z([NotNull] IDataProvider dp)
        {
            return new aA0I.SourceDoubleComparer(dp);
        }
        [NotNull]
        public static IComparer<object> EA0y([NotNull] IDataProvider dp)
        {
            return new aA0I.TargetDoubleComparer(dp);
        }
        [NotNull]
        public static IComparer<object> IA0S([NotNull] IDataProvider dp)
        {
            return new aA0I.IntComparer(dp);
        }
        [NotNull]
        public static IComparer<object> nA04([NotNull] IDataProvider dp)
        {
            return new aA0I.DoubleComparer(dp);
        }
        /// <summary>
        /// Takes no provider, because it compares the objects themselves.
        /// </summary>
        [NotNull]
        public static IComparer<object> jA0Q()
        {
            return new aA0I.NaturalComparer();
        }
        [NotNull]
        public static IComparer<object> WA0z([NotNull] IDataProvider dp)
        {
            return new aA0I.ComparableValueComparer(dp);
        }
        /// <summary>
        /// Three-way int comparison done with explicit tests instead of x - y, which could
        /// overflow: a(int.MinValue, 1) returns -1, whereas the subtraction would wrap to a
        /// positive number.
        /// </summary>
        internal static int a(int x, int y)
        {
            if (x < y)
            {
                return -1;
            }
            if (x > y)
            {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Three-way double comparison; when either value is NaN, both tests fail and 0 is
        /// returned.
        /// </summary>
        public static int uA6H(double x, double y)
        {
            if (x < y)
            {
                return -1;
            }
            if (x > y)
            {
                return 1;
            }
            return 0;
        }
    }
}
