using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
namespace qAP9
{
    public static partial class aA0I
    {
        private sealed class NaturalComparer : rhuD, IComparer<object>, pA6A
        {
            public int Compare(object x, object y)
            {
                return ((IComparable)x).CompareTo(y);
            }
        }
        private class SourceIntComparer : IComparer<object>
        {
            internal IAMR dataProvider;

            public SourceIntComparer(IAMR dataProvider)
            {
                this.dataProvider = dataProvider;
            }
            public virtual int Compare(object x, object y)
            {
                rAp6 source = ((Edge)x).Source;
                rAp6 source2 = ((Edge)y).Source;
                return aA0I.a(dataProvider.FjE7(source), dataProvider.FjE7(source2));
            }
        }
        private class TargetIntComparer : IComparer<object>
        {
            internal IAMR dataProvider;
            public TargetIntComparer(IAMR dataProvider)
            {
                this.dataProvider = dataProvider;
            }
            public virtual int Compare(object x, object y)
            {
                rAp6 target = ((Edge)x).Target;
                rAp6 target2 = ((Edge)y).Target;
                return aA0I.a(dataProvider.FjE7(target), dataProvider.FjE7(target2));
            }
        }
        private class SourceDoubleComparer : IComparer<object>
        {
            internal IAMR dataProvider;
            public SourceDoubleComparer(IAMR dataProvider)
            {
                this.dataProvider = dataProvider;
            }
            public virtual int Compare(object x, object y)
            {
                rAp6 source = ((Edge)x).Source;
                rAp6 source2 = ((Edge)y).Source;
                return aA0I.uA6H(dataProvider.yjEk(source), dataProvider.yjEk(source2));
            }
        }
        private class TargetDoubleComparer : IComparer<object>
        {
            internal IAMR dataProvider;
            public TargetDoubleComparer(IAMR dataProvider)
            {
                this.dataProvider = dataProvider;
            }
            public virtual int Compare(object x, object y)
            {
                rAp6 target = ((Edge)x).Target;
                rAp6 target2 = ((Edge)y).Target;
                return aA0I.uA6H(dataProvider.yjEk(target), dataProvider.yjEk(target2));
            }
        }
        private class DoubleComparer : IComparer<object>
        {
            internal IAMR dataProvider;
            public DoubleComparer(IAMR dataProvider)
            {
                this.dataProvider = dataProvider;
            }
            public virtual int Compare(object x, object y)
            {
                return aA0I.uA6H(dataProvider.yjEk(x), dataProvider.yjEk(y));
            }
        }
        private class IntComparer : IComparer<object>
        {
            internal IAMR dataProvider;
            public IntComparer(IAMR nodeIdProvider)
            {
                dataProvider = nodeIdProvider;
            }
            public virtual int Compare(object x, object y)
            {
                return aA0I.a(dataProvider.FjE7(x), dataProvider.FjE7(y));
            }
        }
        private class ComparableValueComparer : IComparer<object>, pA6A
        {
            internal IAMR dataProvider;
            public ComparableValueComparer(IAMR dataProvider)
            {
                this.dataProvider = dataProvider;
            }
            public virtual int Compare(object x, object y)
            {
                IComparable comparable = (IComparable)dataProvider.sjEN(x);
                IComparable other = (IComparable)dataProvider.sjEN(y);
                return comparable.CompareTo(other);
            }
        }
        [NotNull]
        public static IComparer<object> YA0f([NotNull] IAMR dp)
        {
            return new aA0I.SourceIntComparer(dp);
        }
        [NotNull]
        public static IComparer<object> yA0w([NotNull] IAMR dp)
        {
            return new aA0I.TargetIntComparer(dp);
        }
        [NotNull]
        public static IComparer<object> xA0Z([NotNull] IAMR dp)
        {
            return new aA0I.SourceDoubleComparer(dp);
        }
        [NotNull]
        public static IComparer<object> EA0y([NotNull] IAMR dp)
        {
            return new aA0I.TargetDoubleComparer(dp);
        }
        [NotNull]
        public static IComparer<object> IA0S([NotNull] IAMR dp)
        {
            return new aA0I.IntComparer(dp);
        }
        [NotNull]
        public static IComparer<object> nA04([NotNull] IAMR dp)
        {
            return new aA0I.DoubleComparer(dp);
        }
        [NotNull]
        public static IComparer<object> jA0Q()
        {
            return new aA0I.NaturalComparer();
        }
        [NotNull]
        public static IComparer<object> WA0z([NotNull] IAMR dp)
        {
            return new aA0I.ComparableValueComparer(dp);
        }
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
