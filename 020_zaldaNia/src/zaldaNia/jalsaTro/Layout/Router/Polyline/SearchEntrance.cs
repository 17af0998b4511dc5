namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
    using Algorithms;
    using Algorithms.Util;
    using Algorithms.Geometry;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// A <see cref="SearchEntrance"/> encodes the entering of a
    /// <see cref="PartitionCell"/> through an interval in a given direction.
    /// </summary>
    public class SearchEntrance
    {
        private readonly PartitionCell cell;
        private SearchEntrance previousEntrance;
        private CellInterval enterInterval;
        private Direction enterDirection;
        private bool inQueue;
        private double costs;
        internal DoublyLinkedList pathPoints;
        internal DoubleHeapNode searchTreeEntry;
        private bool targetActive;
        private bool hasRealizedBends;
        private PolylineEdgeRoute previousEdgeCellInfo;
        private CellInterval closestEnterInterval;

        /// <summary>
        /// Creates a new instance of <see cref="SearchEntrance"/>.
        /// </summary>
        /// <param name="cell">The cell.</param>
        public SearchEntrance(PartitionCell cell)
        {
            this.cell = cell;
        }

        /// <summary>
        /// Creates a new instance of <see cref="SearchEntrance"/> by
        /// copying the given entrance.
        /// </summary>
        /// <param name="other">The entrance to be copied.</param>
        public SearchEntrance(SearchEntrance other) : this(other.cell)
        {
            previousEntrance = other.previousEntrance;
            enterInterval = other.enterInterval;
            enterDirection = other.enterDirection;
            inQueue = other.inQueue;
            costs = other.costs;
            pathPoints = other.pathPoints;
            searchTreeEntry = other.searchTreeEntry;
            targetActive = other.targetActive;
            hasRealizedBends = other.hasRealizedBends;
            previousEdgeCellInfo = other.previousEdgeCellInfo;
            closestEnterInterval = other.closestEnterInterval;
        }

        public override string ToString()
        {
            // The cell's Id is used in the text, so the cell must not be null when this is
            // printed.
            return "cellRect: " + cell.Id +
                   "\ninterval: " + (enterInterval == null ? "-" : enterInterval.Range.ToString()) +
                   "\ncosts: " + costs +
                   "\n";
        }

        /// <summary>
        /// Gets the cell.
        /// </summary>
        /// <value>The cell.</value>
        public virtual PartitionCell Cell
        {
            get
            {
                return cell;
            }
        }

        /// <summary>
        /// Gets or sets the precedent entrance.
        /// </summary>
        /// <value>The precedent entrance.</value>
        public virtual SearchEntrance PreviousEntrance
        {
            get
            {
                return previousEntrance;
            }
            set
                {
                previousEntrance = value;
            }
        }

        /// <summary>
        /// Gets or sets the interval that is entered.
        /// </summary>
        /// <value>The enter interval.</value>
        public virtual CellInterval EnterInterval
        {
            get
            {
                return enterInterval;
            }
            set
                {
                enterInterval = value;
            }
        }

        /// <summary>
        /// Gets or sets the direction in which the cell is entered.
        /// </summary>
        /// <value>The enter direction.</value>
        public virtual Direction EnterDirection
        {
            get
            {
                return enterDirection;
            }
            set
                {
                this.enterDirection = value;
            }
        }

        /// <summary>
        /// Marks whether the entrance currently sits in the search queue.
        /// </summary>
        internal virtual bool IsInQueue()
        {
            return inQueue;
        }

        internal virtual void SetIsInQueue(bool inQueue)
        {
            this.inQueue = inQueue;
        }

        /// <summary>
        /// Gets or sets the costs for entering the cell in the given direction within the given interval.
        /// </summary>
        /// <value>The costs.</value>
        public virtual double Costs
        {
            get
            {
                return costs;
            }
            set
                {
                this.costs = value;
            }
        }

        /// <summary>
        /// Records whether the entrance is flagged as active toward the target.
        /// </summary>
        internal virtual bool IsTargetActive()
        {
            return targetActive;
        }

        internal virtual void SetIsTargetActive(bool targetActive)
        {
            this.targetActive = targetActive;
        }

        internal virtual CellInterval GetClosestEnterInterval()
        {
            return closestEnterInterval;
        }

        internal virtual void SetClosestEnterInterval(CellInterval closestEnterInterval)
        {
            this.closestEnterInterval = closestEnterInterval;
        }

        /// <summary>
        /// Forgets what a former search path through this entrance left in it (its path points, realized
        /// bends, target flag and closest enter interval) before the entrance is reused for another
        /// predecessor; the given points become its path points.
        /// </summary>
        internal virtual void ClearStateInformation(DoublyLinkedList pathPoints)
        {
            this.pathPoints = pathPoints;
            hasRealizedBends = false;
            targetActive = false;
            closestEnterInterval = null;
        }

        internal virtual bool HasRealizedBends()
        {
            return hasRealizedBends;
        }

        internal virtual void SetHasRealizedBends(bool hasRealizedBends)
        {
            this.hasRealizedBends = hasRealizedBends;
        }

        /// <summary>
        /// Gets or sets the edge cell info of the immediate predecessor of this <see cref="SearchEntrance"/>.
        /// </summary>
        /// <value>The precedent info.</value>
        public virtual PolylineEdgeRoute PreviousEdgeCellInfo
        {
            get
            {
                return previousEdgeCellInfo;
            }
            set
                {
                this.previousEdgeCellInfo = value;
            }
        }
    }
}
