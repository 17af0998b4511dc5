/*
 * Describes one row of a partition grid: its place in the row order, size limits set by callers,
 * and a height and position stored for later use. The index alone decides how rows compare, so
 * rows sort by index. Callers set the limits through setters that reject bad values, while the
 * computed and original values are stored without any check.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    /// <summary>
    /// A row of a partition grid.
    /// </summary>
    public class LayerRow : System.IComparable
    {
        /// <summary>
        /// The grid this row was created for, set once by the constructor.
        /// </summary>
        private PartitionGrid grid;
        private double minimumHeight;
        private double topInset;
        private double bottomInset;
        private double computedHeight;
        private double computedPosition;
        private double tightness;
        private int index;
        private double originalHeight;
        private double originalPosition;
        /// <summary>
        /// Starts as true, so a new row counts as fixed until a caller clears IndexFixed.
        /// </summary>
        private bool indexFixed = true;

        /// <summary>
        /// Internal, so only code in this assembly creates rows, and it supplies both the index and
        /// the owning grid.
        /// </summary>
        internal LayerRow(int index, PartitionGrid grid)
        {
            this.index = index;
            this.grid = grid;
        }

        public virtual int Index
        {
            get { return index; }
        }

        /// <summary>
        /// Changing the index changes how this row compares with others, so an order sorted earlier
        /// may no longer hold.
        /// </summary>
        internal virtual void SetIndex(int index)
        {
            this.index = index;
        }

        /// <summary>
        /// Orders rows by ascending index: row 2 against row 5 gives -1, and equal indices give 0.
        /// The argument is cast to LayerRow, so an object of any other type throws
        /// InvalidCastException.
        /// </summary>
        public virtual int CompareTo(object o)
        {
            int otherIndex = ((LayerRow)o).index;
            if (index < otherIndex)
            {
                return -1;
            }
            if (index == otherIndex)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Zero is allowed. A negative value throws ArgumentException before the assignment, so the
        /// old value stays.
        /// </summary>
        public virtual double MinimumHeight
        {
            get { return minimumHeight; }
            set
            {
                if (value < 0d)
                {
                    throw new System.ArgumentException();
                }
                minimumHeight = value;
            }
        }

        /// <summary>
        /// Both insets follow the same rule as MinimumHeight: zero is accepted and negative values
        /// are rejected.
        /// </summary>
        public virtual double TopInset
        {
            get { return topInset; }
            set
            {
                if (value < 0d)
                {
                    throw new System.ArgumentException();
                }
                topInset = value;
            }
        }

        public virtual double BottomInset
        {
            get { return bottomInset; }
            set
            {
                if (value < 0d)
                {
                    throw new System.ArgumentException();
                }
                bottomInset = value;
            }
        }

        /// <summary>
        /// The computed and original heights and positions accept any double, including negative
        /// ones, without a check.
        /// </summary>
        public virtual double ComputedHeight
        {
            get { return computedHeight; }
            set { computedHeight = value; }
        }

        public virtual double OriginalPosition
        {
            get { return originalPosition; }
            set { originalPosition = value; }
        }

        public virtual double OriginalHeight
        {
            get { return originalHeight; }
            set { originalHeight = value; }
        }

        public virtual double ComputedPosition
        {
            get { return computedPosition; }
            set { computedPosition = value; }
        }

        /// <summary>
        /// Accepts the closed range from 0 to 1: 0 and 1 pass, while 1.5 or -0.1 throws
        /// ArgumentException.
        /// </summary>
        public virtual double Tightness
        {
            get { return tightness; }
            set
            {
                if (value < 0d || value > 1d)
                {
                    throw new System.ArgumentException();
                }
                tightness = value;
            }
        }

        public virtual bool IndexFixed
        {
            get { return indexFixed; }
            set { indexFixed = value; }
        }
    }
}
