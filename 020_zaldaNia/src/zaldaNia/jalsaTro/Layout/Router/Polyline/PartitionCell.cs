/*
 * PartitionCell is one rectangular cell of an IObstacleQuery partition. Each cell gets a
 * sequential id from a shared counter and holds a key/value store for caller data. It also has
 * internal slots for a segment manager and neighbor info that other code fills and reads. Min/max
 * coordinates are derived from the bounds, and GetBorderInterval turns a Border into the interval
 * along that side. Border works like a closed enum of four instances that can be built from a
 * Direction or a port constraint and can be mirrored.
 */
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Layout;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
    public class PartitionCell
    {
        /// <summary>
        /// Shared by every cell. Ids rise in creation order, and ResetIdCounter sets the counter
        /// back to 0, so ids are unique only between resets.
        /// </summary>
        private static int uniqueId;

        private readonly int _id;
        private readonly IObstacleQuery _partition;

        private readonly HashMapping _userMap;
        private readonly zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD _bounds;
        /// <summary>
        /// Stays null until SetSegmentManager is called, so GetSegmentManager returns null before
        /// that.
        /// </summary>
        private CellEdgeSegmentManager _cellEdgeSegmentManager;
        /// <summary>
        /// Stays null until SetNeighborInfo is called.
        /// </summary>
        private HashMapping _neighborInfo;

        public PartitionCell(zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD bounds, IObstacleQuery partition)
        {
            _bounds = bounds;
            // Post-increment: the first cell after a reset gets id 0, the next gets 1, and so on.
            _id = uniqueId++;
            _partition = partition;

            _userMap = new HashMapping();
        }

        public PartitionCell(double x, double y, double width, double height, IObstacleQuery partition)
            : this(new zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD(x, y, width, height), partition)
        {
        }

        /// <summary>
        /// Returns the value that the key had, so callers can see a replaced value.
        /// </summary>
        public virtual object SetData(object key, object data)
        {
            object previous = _userMap.Get(key);
            _userMap.Put(key, data);
            return previous;
        }

        public virtual object GetData(object key)
        {
            return _userMap.Get(key);
        }

        public virtual object RemoveData(object key)
        {
            // The value is read before Remove because the entry is gone afterwards, and the caller
            // still receives it.
            object previous = _userMap.Get(key);
            _userMap.Remove(key);
            return previous;
        }

        public virtual void ClearData()
        {
            _userMap.Clear();
        }

        internal virtual CellEdgeSegmentManager GetSegmentManager()
        {
            return _cellEdgeSegmentManager;
        }

        internal virtual void SetSegmentManager(CellEdgeSegmentManager cellEdgeSegmentManager)
        {
            _cellEdgeSegmentManager = cellEdgeSegmentManager;
        }

        internal virtual HashMapping GetNeighborInfo()
        {
            return _neighborInfo;
        }

        internal virtual void SetNeighborInfo(HashMapping neighborInfo)
        {
            _neighborInfo = neighborInfo;
        }

        public virtual IObstacleQuery Partition
        {
            get { return _partition; }
        }

        public virtual int Id
        {
            get { return _id; }
        }

        internal static void ResetIdCounter()
        {
            uniqueId = 0;
        }

        public virtual zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD Bounds
        {
            get { return _bounds; }
        }


        public virtual double MinX
        {
            get { return _bounds.X; }
        }


        public virtual double MinY
        {
            get { return _bounds.Y; }
        }

        /// <summary>
        /// Derived from origin plus extent; for example, X=10 and Width=5 give MaxX=15.
        /// </summary>
        public virtual double MaxX
        {
            get { return _bounds.X + _bounds.Width; }
        }

        public virtual double MaxY
        {
            get { return _bounds.Y + _bounds.Height; }
        }

        public virtual double Width
        {
            get { return _bounds.Width; }
        }

        public virtual double Height
        {
            get { return _bounds.Height; }
        }

        public virtual CellInterval GetBorderInterval(Border border)
        {
            // North and South span MinX..MaxX at a fixed y (MinY for North, MaxY for South) with
            // flag false. West and East span MinY..MaxY at a fixed x with flag true. For example,
            // bounds (0,0,4,2) give East = 0..2 at x=4.
            if (border == Border.North)
                return new CellInterval(MinX, MaxX, MinY, false);
            else if (border == Border.South)
                return new CellInterval(MinX, MaxX, MaxY, false);
            else if (border == Border.West)
                return new CellInterval(MinY, MaxY, MinX, true);
            else if (border == Border.East)
                return new CellInterval(MinY, MaxY, MaxX, true);
            // Reached only when border is null, because Border's private constructor allows no
            // instances beyond its four static fields.
            return null;
        }

        #region Nested type: Border

        /// <summary>
        /// Instances are compared by reference, so the four static fields are the whole set of
        /// values.
        /// </summary>
        public class Border
        {
            private Border()
            {
            }

            public static Border FromDirection(Direction direction)
            {
                // Up, Down, Left and Right map to North, South, West and East; any other direction
                // returns null.
                if (Direction.Up == direction)
                    return North;
                if (Direction.Down == direction)
                    return South;
                if (Direction.Left == direction)
                    return West;
                if (Direction.Right == direction)
                    return East;
                return null;
            }

            public static Border FromMirroredDirection(Direction direction)
            {
                // Maps direction.Mirror instead of direction itself.
                return FromDirection(direction.Mirror);
            }

            public static Border FromPortConstraint(PortConstraint pc)
            {
                // Checks run in the order North, South, East, West, so a constraint that reports
                // several sides yields the first match. A constraint that reports none yields
                // null.
                if (pc.AtNorth)
                    return North;
                if (pc.AtSouth)
                    return South;
                if (pc.AtEast)
                    return East;
                if (pc.AtWest)
                    return West;
                return null;
            }

            public static Border FromPortConstraintSource(PortCandidate pc)
            {
                return FromPortConstraint(pc.ToPortConstraint());
            }

            public virtual Border MirrorBorder
            {
                get
                {
                    // Pairs each border with its opposite by reference; a border other than the
                    // four returns null.
                    if (this == North)
                        return South;
                    if (this == South)
                        return North;
                    if (this == West)
                        return East;
                    if (this == East)
                        return West;
                    return null;
                }
            }

            public static readonly Border North = new Border();

            public static readonly Border South = new Border();

            public static readonly Border East = new Border();

            public static readonly Border West = new Border();
        }

        #endregion
    }
}
