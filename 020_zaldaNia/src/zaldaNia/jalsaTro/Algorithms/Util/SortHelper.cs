using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
    /// <summary>
    /// Utility class for sorting data items.
    /// </summary>
    /// <seealso cref="CreateSourceIntComparer" />
    /// <seealso cref="CreateTargetIntComparer" />
    /// <seealso cref="CreateSourceDoubleComparer" />
    /// <seealso cref="CreateTargetDoubleComparer" />
    /// <seealso cref="CreateIntComparer" />
    /// <seealso cref="CreateDoubleComparer" />
    /// <seealso cref="zaldaNia.jalsaTro.Util.IList" />
    /// <seealso cref="System.Array" />
    public partial class SortHelper
    {
        /// <summary>
        /// Returns a comparator that compares edges
        /// by the ascending value of their source nodes' associated
        /// integer data.
        /// </summary>
        /// <param name="dp">The <see cref="IDataAccessor" /> that maps node to integer values.</param>
        /// <returns>The comparator as described</returns>
        public static IComparer CreateSourceIntComparer(IDataAccessor dp)
        {
            return new SourceIntComparer(dp);
        }

        /// <summary>
        /// Returns a comparator that compares edges
        /// by the ascending value of their target nodes' associated
        /// integer data.
        /// </summary>
        /// <param name="dp">The <see cref="IDataAccessor" /> that maps node to integer values.</param>
        /// <returns>The comparator as described</returns>
        public static IComparer CreateTargetIntComparer(IDataAccessor dp)
        {
            return new TargetIntComparer(dp);
        }

        /// <summary>
        /// Returns a comparator that compares edges
        /// by the ascending value of their source nodes' associated
        /// double data.
        /// </summary>
        /// <param name="dp">The <see cref="IDataAccessor" /> that maps node to <code>double</code> values.</param>
        /// <returns>The comparator as described</returns>
        public static IComparer CreateSourceDoubleComparer(IDataAccessor dp)
        {
            return new SourceDoubleComparer(dp);
        }

        /// <summary>
        /// Returns a comparator that compares edges
        /// by the ascending value of their target nodes' associated
        /// double data.
        /// </summary>
        /// <param name="dp">The <see cref="IDataAccessor" /> that maps node to <code>double</code> values.</param>
        /// <returns>The comparator as described</returns>
        public static IComparer CreateTargetDoubleComparer(IDataAccessor dp)
        {
            return new TargetDoubleComparer(dp);
        }

        /// <summary>
        /// Returns a comparator that compares items
        /// by the ascending value of the <code>int</code> values
        /// they are mapped to by the given <see cref="IDataAccessor" />.
        /// </summary>
        /// <param name="dp">The <see cref="IDataAccessor" /> that maps items to integer values.</param>
        /// <returns>The comparator as described</returns>
        public static IComparer CreateIntComparer(IDataAccessor dp)
        {
            return new IntValueComparer(dp);
        }

        /// <summary>
        /// Returns a comparator that compares items
        /// by the ascending value of the <code>double</code> values
        /// they are mapped to by the given <see cref="IDataAccessor" />.
        /// </summary>
        /// <param name="dp">
        /// The <see cref="IDataAccessor" /> that maps items to <code>double</code> values.
        /// </param>
        /// <returns>The comparator as described</returns>
        public static IComparer CreateDoubleComparer(IDataAccessor dp)
        {
            return new DoubleValueComparer(dp);
        }

        /// <summary>
        /// Returns a comparator that compares items
        /// by their natural <code>IComparable</code> ordering.
        /// </summary>
        /// <returns>The Comparator as described</returns>
        public static IComparer CreateNaturalComparer()
        {
            return new NaturalComparer();
        }

        /// <summary>
        /// Returns a comparator that compares items
        /// by the ascending value of the <code>IComparable</code> values
        /// they are mapped to by the given <see cref="IDataAccessor" />.
        /// </summary>
        /// <param name="dp">The <see cref="IDataAccessor" /> that maps items to <code>IComparable</code> values.</param>
        /// <returns>The Comparator as described</returns>
        public static IComparer CreateValueComparer(IDataAccessor dp)
        {
            return new ValueComparer(dp);
        }

        /// <summary>
        /// Returns negative, zero or positive to indicate whether i1 is less than, equal
        /// to or greater than i2.
        /// </summary>
        /// <param name="i1">First <code>int</code> to compare.</param>
        /// <param name="i2">Second <code>int</code> to compare.</param>
        /// <returns>
        /// Returns -1, 0 or 1 to indicate that i1 is less than, equal to or greater than i2.
        /// </returns>
        public static int Compare(int i1, int i2)
        {
            if (i1 < i2)
            {
                return - 1;
            }
            else if (i1 > i2)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns negative, zero or positive to indicate whether l1 is less than, equal
        /// to or greater than l2.
        /// </summary>
        /// <param name="l1">First <code>long int</code> to compare.</param>
        /// <param name="l2">Second <code>long int</code> to compare.</param>
        /// <returns>
        /// Returns -1, 0 or 1 to indicate that l1 is less than, equal to or greater than
        /// l2.
        /// </returns>
        public static int Compare(long l1, long l2)
        {
            if (l1 < l2)
            {
                return - 1;
            }
            else if (l1 > l2)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns negative, zero or positive to indicate whether f1 is less than, equal
        /// to or greater than f2.
        /// </summary>
        /// <param name="f1">First <code>float</code> to compare.</param>
        /// <param name="f2">Second <code>float</code> to compare.</param>
        /// <returns>
        /// Returns -1, 0 or 1 to indicate that f1 is less than, equal to or greater than
        /// f2.
        /// </returns>
        public static int Compare(float f1, float f2)
        {
            if (f1 < f2)
            {
                return - 1;
            }
            else if (f1 > f2)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns negative, zero or positive to indicate whether d1 is less than, equal
        /// to or greater than d2.
        /// </summary>
        /// <param name="d1">First <code>double</code> to compare.</param>
        /// <param name="d2">Second <code>double</code> to compare.</param>
        /// <returns>
        /// Returns -1, 0 or 1 to indicate that d1 is less than, equal to or greater than
        /// d2.
        /// </returns>
        public static int Compare(double d1, double d2)
        {
            if (d1 < d2)
            {
                return - 1;
            }
            else if (d1 > d2)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Sorts the given data using the given comparator.
        /// </summary>
        /// <param name="data">an <see cref="zaldaNia.jalsaTro.Util.IList" /> containing data to be sorted.</param>
        /// <param name="c">
        /// an instance of the <see cref="IComparer" /> interface
        /// that produces a total ordering over the specified data
        /// or <code>null</code> to indicate that the natural ordering
        /// should be used.
        /// </param>
        /// <seealso cref="zaldaNia.jalsaTro.Util.IList" />
        /// <seealso cref="System.Collections.IComparer" />
        public static void Sort(zaldaNia.jalsaTro.Util.IList data, IComparer c)
        {
            // Lists with fewer than two items are left unchanged, so a null or non-stable comparer
            // is never used on them.
            if (data.Count < 2)
            {
                return;
            }
            else if (c is IStableComparer)
            {
                StableSorter.a(data, c);
            }
            else if (c == null && data.Get(0) is IStableComparer)
            {
                StableSorter.a(data, c);
            }
            else
            {
                ListSorter.a(data, c);
            }
        }

        /// <summary>
        /// Sorts the given data using the given comparator.
        /// </summary>
        /// <param name="data">an <see cref="System.Array" /> containing the data to be sorted.</param>
        /// <param name="c">
        /// an instance of the <see cref="IComparer" /> interface
        /// that produces a total ordering over the specified data
        /// or <code>null</code> to indicate that the natural ordering
        /// should be used.
        /// </param>
        /// <seealso cref="System.Array" />
        /// <seealso cref="System.Collections.IComparer" />
        public static void Sort(Array data, IComparer c)
        {
            // Arrays with fewer than two items are left unchanged.
            if (data.Length < 2)
            {
                return;
            }
            else if (c is IStableComparer)
            {
                StableSorter.a(data, c);
            }
            else if (c == null && data.GetValue(0) is IStableComparer)
            {
                StableSorter.a(data, c);
            }
            else
            {
                ArrayHelper.a(data, c);
            }
        }

        /// <summary>
        /// Sorts some the given data using the given comparator.
        /// </summary>
        /// <param name="data">an <see cref="System.Array" /> containing data to be sorted.</param>
        /// <param name="fromIndex">the first element to be sorted.</param>
        /// <param name="toIndex">the index after the last element to be sorted.</param>
        /// <param name="c">
        /// an instance of the <see cref="IComparer" /> interface
        /// that produces a total ordering over the specified data
        /// or <code>null</code> to indicate that the natural ordering
        /// should be used.
        /// </param>
        /// <exception cref="System.IndexOutOfRangeException">
        /// if <code>fromIndex</code> is negative or <code>toIndex</code>
        /// is greater than <code>data.Length</code>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// if <code>fromIndex</code> is greater than <code>toIndex</code>
        /// </exception>
        /// <seealso cref="System.Array" />
        /// <seealso cref="System.Collections.IComparer" />
        public static void Sort(Array data, int fromIndex, int toIndex, IComparer c)
        {
            // The range is checked before it is used: fromIndex must not exceed toIndex and must
            // lie within the array. An empty range is valid and does nothing.
            if (fromIndex > toIndex)
            {
                throw new ArgumentException("fromIndex(" + fromIndex + ") > toIndex(" + toIndex + ")");
            }
            else if (fromIndex < 0)
            {
                throw OutOfRange(fromIndex);
            }
            else if (toIndex > data.Length)
            {
                throw OutOfRange(toIndex);
            }
            else if (fromIndex == toIndex)
            {
                return;
            }
            else if (c is IStableComparer)
            {
                StableSorter.b(data, fromIndex, toIndex, c);
            }
            else if (c == null && data.GetValue(fromIndex) is IStableComparer)
            {
                StableSorter.b(data, fromIndex, toIndex, c);
            }
            else
            {
                ArrayHelper.b(data, fromIndex, toIndex, c);
            }
        }

        private static System.IndexOutOfRangeException OutOfRange(int index)
        {
            return new System.IndexOutOfRangeException("Array index out of range: " + index);
        }

        private sealed class NaturalComparer : IComparer
        {
            public NaturalComparer()
            {
            }

            public int Compare(Object o1, Object o2)
            {
                // Throws if o1 is not IComparable.
                return ((System.IComparable) o1).CompareTo(o2);
            }
        }

        private class SourceIntComparer : IComparer
        {
            internal IDataAccessor Data;

            public SourceIntComparer(IDataAccessor data)
            {
                Data = data;
            }

            public virtual int Compare(Object o1, Object o2)
            {
                Node n1 = ((Edge) o1).Source;
                Node n2 = ((Edge) o2).Source;
                return SortHelper.Compare(Data.GetInt(n1), Data.GetInt(n2));
            }
        }

        private class TargetIntComparer : IComparer
        {
            internal IDataAccessor Data;

            public TargetIntComparer(IDataAccessor data)
            {
                Data = data;
            }

            public virtual int Compare(Object o1, Object o2)
            {
                Node n1 = ((Edge)o1).Target;
                Node n2 = ((Edge)o2).Target;
                return SortHelper.Compare(Data.GetInt(n1), Data.GetInt(n2));
            }
        }

        private class SourceDoubleComparer : IComparer
        {
            internal IDataAccessor Data;

            public SourceDoubleComparer(IDataAccessor data)
            {
                Data = data;
            }

            public virtual int Compare(Object o1, Object o2)
            {
                Node n1 = ((Edge)o1).Source;
                Node n2 = ((Edge)o2).Source;
                return SortHelper.Compare(Data.GetDouble(n1), Data.GetDouble(n2));
            }
        }

        private class TargetDoubleComparer : IComparer
        {
            internal IDataAccessor Data;

            public TargetDoubleComparer(IDataAccessor data)
            {
                Data = data;
            }

            public virtual int Compare(Object o1, Object o2)
            {
                Node n1 = ((Edge)o1).Target;
                Node n2 = ((Edge)o2).Target;
                return SortHelper.Compare(Data.GetDouble(n1), Data.GetDouble(n2));
            }
        }

        private class DoubleValueComparer : IComparer
        {
            internal IDataAccessor Data;

            public DoubleValueComparer(IDataAccessor data)
            {
                Data = data;
            }

            public virtual int Compare(Object o1, Object o2)
            {
                return SortHelper.Compare(Data.GetDouble(o1), Data.GetDouble(o2));
            }
        }

        private class IntValueComparer : IComparer
        {
            internal IDataAccessor Data;

            public IntValueComparer(IDataAccessor data)
            {
                Data = data;
            }

            public virtual int Compare(Object o1, Object o2)
            {
                return SortHelper.Compare(Data.GetInt(o1), Data.GetInt(o2));
            }
        }

        /// <summary>
        /// This comparer is marked stable, so Sort keeps equal items in their input order.
        /// </summary>
        private class ValueComparer : IComparer, IStableComparer
        {
            internal IDataAccessor Data;

            public ValueComparer(IDataAccessor data)
            {
                Data = data;
            }

            public virtual int Compare(Object o1, Object o2)
            {
                IComparable m = (IComparable)Data.Get(o1);
                IComparable q = (IComparable)Data.Get(o2);
                // Throws if the value mapped to o1 is null or not IComparable.
                return m.CompareTo(q);
            }
        }
    }
}
