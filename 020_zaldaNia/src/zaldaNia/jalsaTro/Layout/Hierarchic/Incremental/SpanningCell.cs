/*
 * Describes a cell of the layout grid as a list of (row, column) pairs, where a row is a LayerRow
 * and a column an IncrementalNodeInfo. A plain cell holds exactly one pair. A spanning cell holds
 * every combination of the given rows and columns and passes its list to ListSorter.a. Row and
 * Column read the first pair, and equality and hashing combine the pair list with the spanning
 * flag.
 */
using System;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    public class SpanningCell
    {
        private ObjectList pairs;
        private readonly bool spanning;

        internal SpanningCell(LayerRow row, IncrementalNodeInfo column)
        {
            this.pairs = new ObjectList();
            this.pairs.Add(new Pair(row, column));
            this.spanning = false;
        }

        /// <summary>
        /// Builds the cross product column by column: two columns and three rows give six pairs. If
        /// either collection is empty, the list stays empty and Row and Column have no first pair
        /// to read.
        /// </summary>
        internal SpanningCell(ICollection rows, ICollection columns)
        {
            this.pairs = new ObjectList();
            var columnIterator = columns.GetIterator();
            while (columnIterator.HasNext)
            {
                var column = (IncrementalNodeInfo)columnIterator.Next();
                var rowIterator = rows.GetIterator();
                while (rowIterator.HasNext)
                {
                    var row = (LayerRow)rowIterator.Next();
                    this.pairs.Add(new Pair(row, column));
                }
            }
            ListSorter.a(this.pairs, null);
            this.spanning = true;
        }

        public virtual ICollection Cells
        {
            get { return this.pairs; }
        }

        public virtual bool IsSpanning
        {
            get { return this.spanning; }
        }

        /// <summary>
        /// For a single-pair cell this is its own row; for a spanning cell it is the row of
        /// whichever pair is first in the list.
        /// </summary>
        public virtual LayerRow Row
        {
            get
            {
                var first = (Pair)this.pairs.Get(0);
                return first.row;
            }
        }

        public virtual IncrementalNodeInfo Column
        {
            get
            {
                var first = (Pair)this.pairs.Get(0);
                return first.column;
            }
        }

        public override bool Equals(object o)
        {
            if (this == o)
            {
                return true;
            }
            if (o == null || GetType() != o.GetType())
            {
                return false;
            }
            var other = (SpanningCell)o;
            if (this.spanning != other.spanning)
            {
                return false;
            }
            // Equality compares the pair buffers as ObjectList defines it, together with the
            // spanning flag.
            return this.pairs != null ? this.pairs.Equals(other.pairs) : other.pairs == null;
        }

        public override int GetHashCode()
        {
            var hash = this.pairs != null ? this.pairs.GetHashCode() : 0;
            // Example: a pair-list hash of h gives 31h + 1 for a spanning cell and 31h for a plain
            // one.
            hash = 31 * hash + (this.spanning ? 1 : 0);
            return hash;
        }

        /// <summary>
        /// Pairs are ordered by row index first, and a tie on the row index is settled by comparing
        /// column indices; equality instead compares the row and column objects themselves.
        /// </summary>
        public sealed class Pair : IComparable
        {
            internal readonly LayerRow row;
            internal readonly IncrementalNodeInfo column;

            internal Pair(LayerRow row, IncrementalNodeInfo column)
            {
                this.row = row;
                this.column = column;
            }

            public LayerRow Row
            {
                get { return this.row; }
            }

            public IncrementalNodeInfo Column
            {
                get { return this.column; }
            }

            public int CompareTo(object o)
            {
                // Any argument that is not a Pair fails here, and null fails on the next line.
                var other = (Pair)o;
                var result = SortHelper.Compare(this.row.Index, other.row.Index);
                if (result != 0)
                {
                    return result;
                }
                return SortHelper.Compare(this.column.Index, other.column.Index);
            }

            public override bool Equals(object o)
            {
                if (ReferenceEquals(this, o))
                {
                    return true;
                }
                var other = o as Pair;
                if (other == null)
                {
                    return false;
                }
                // object.Equals treats two null rows or columns as equal, which matches the null
                // handling in GetHashCode.
                return object.Equals(this.row, other.row) && object.Equals(this.column, other.column);
            }

            public override int GetHashCode()
            {
                var hash = this.row != null ? this.row.GetHashCode() : 0;
                hash = 31 * hash + (this.column != null ? this.column.GetHashCode() : 0);
                return hash;
            }
        }
    }
}
