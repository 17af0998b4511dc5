/*
 * Extends the segment description with the partition cell that the segment belongs to. The cell is
 * set at construction and read through Cell, while all other data, Direction included, comes
 * unchanged from the base class.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
    using Algorithms;
    using Algorithms.Geometry;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// A <see cref="SegmentInfo"/> that belongs to a <see cref="PartitionCell"/>.
    /// </summary>
    public class CellSegmentInfo : SegmentInfo
    {
        private readonly PartitionCell cell;

        /// <summary>
        /// The cell is stored as given, and the other six arguments go straight to the base
        /// constructor.
        /// </summary>
        public CellSegmentInfo(Edge edge, int segmentIndex, Direction direction, Interval locationRange, Interval minExtension, Interval maxExtension, PartitionCell cell)
            : base(edge, segmentIndex, direction, locationRange, minExtension, maxExtension)
        {
            this.cell = cell;
        }

        public override Direction Direction
        {
            get
            {
                return base.Direction;
            }
        }

        public virtual PartitionCell Cell
        {
            get
            {
                return cell;
            }
        }
    }
}
