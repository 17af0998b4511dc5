using zaldaNia.Geometry;

namespace zaldaNia.Controls.Input
{
    /// <summary>
    /// Describes how a dragged item moves and on which other items its movement depends.
    /// </summary>
    public abstract class MovementInfo
    {
        /// <summary>
        /// Each axis has its own bits, so masking with these constants keeps one axis's move type
        /// apart from the other's.
        /// </summary>
        private const MoveTypes HorizontalMoveTypes = MoveTypes.LinearMoveX | MoveTypes.ScaledMoveX;
        private const MoveTypes VerticalMoveTypes = MoveTypes.LinearMoveY | MoveTypes.ScaledMoveY;

        private MoveTypes moveType;
        private readonly IModelItem movedItem;
        private readonly PointD originalLocation;
        private MovementInfo horizontalAnchor;
        private MovementInfo verticalAnchor;

        /// <summary>
        /// Gets the object that performs the movement.
        /// </summary>
        [NotNull]
        public abstract IMovable Movable { get; }

        /// <summary>
        /// Creates a new instance for the given location, move type and item.
        /// </summary>
        protected MovementInfo(PointD originalLocation, MoveTypes moveType, [NotNull] IModelItem movedItem)
        {
            this.moveType = moveType;
            this.movedItem = movedItem;
            this.originalLocation = originalLocation;
        }

        /// <summary>
        /// Gets the item that is moved.
        /// </summary>
        [NotNull]
        public IModelItem MovedItem
        {
            get { return movedItem; }
        }

        /// <summary>
        /// Gets or sets the info whose horizontal movement this info follows.
        /// </summary>
        [CanBeNull]
        public MovementInfo HorizontalAnchor
        {
            get { return horizontalAnchor; }
            set { horizontalAnchor = value; }
        }

        /// <summary>
        /// Gets or sets the info whose vertical movement this info follows.
        /// </summary>
        [CanBeNull]
        public MovementInfo VerticalAnchor
        {
            get { return verticalAnchor; }
            set { verticalAnchor = value; }
        }

        /// <summary>
        /// Gets the location before the movement.
        /// </summary>
        public PointD OriginalLocation
        {
            get { return originalLocation; }
        }

        /// <summary>
        /// Gets or sets the move type, taking the anchors into account.
        /// </summary>
        public MoveTypes MoveType
        {
            get
            {
                // An anchored axis takes its move type from the anchor, so it reports what it will
                // actually do; the other axis keeps this item's own type.
                MoveTypes horizontal = HorizontalAnchor == null
                    ? moveType & HorizontalMoveTypes
                    : HorizontalAnchor.MoveType & HorizontalMoveTypes;
                MoveTypes vertical = VerticalAnchor == null
                    ? moveType & VerticalMoveTypes
                    : VerticalAnchor.MoveType & VerticalMoveTypes;
                return horizontal | vertical;
            }
            set { moveType = value; }
        }

        /// <summary>
        /// Determines whether this info moves vertically together with the given info.
        /// </summary>
        public virtual bool IsVerticallyDependent([NotNull] MovementInfo info)
        {
            // Anchor chains are followed recursively in both directions; an anchor cycle would
            // recurse without end.
            if (VerticalAnchor != null)
            {
                if (info == VerticalAnchor)
                {
                    return true;
                }
                return VerticalAnchor.IsVerticallyDependent(info);
            }
            if (info.VerticalAnchor != null)
            {
                if (info.VerticalAnchor == this)
                {
                    return true;
                }
                return info.VerticalAnchor.IsVerticallyDependent(this);
            }
            // Uses the stored type, not the anchored MoveType, because anchors were handled above.
            // Two fixed items, or two items both moving linearly along Y, move together; scaled
            // movement never counts as dependent.
            MoveTypes ownType = moveType & VerticalMoveTypes;
            MoveTypes otherType = info.MoveType & VerticalMoveTypes;
            if (ownType == MoveTypes.Fixed)
            {
                return otherType == MoveTypes.Fixed;
            }
            if (ownType == MoveTypes.LinearMoveY)
            {
                return otherType == MoveTypes.LinearMoveY;
            }
            return false;
        }

        /// <summary>
        /// Determines whether this info moves horizontally together with the given info.
        /// </summary>
        public virtual bool IsHorizontallyDependent([NotNull] MovementInfo info)
        {
            if (HorizontalAnchor != null)
            {
                if (info == HorizontalAnchor)
                {
                    return true;
                }
                return HorizontalAnchor.IsHorizontallyDependent(info);
            }
            if (info.HorizontalAnchor != null)
            {
                if (info.HorizontalAnchor == this)
                {
                    return true;
                }
                return info.HorizontalAnchor.IsHorizontallyDependent(this);
            }
            // Same rule as the vertical check: fixed with fixed, or linear X with linear X; scaled
            // movement is never dependent.
            MoveTypes ownType = moveType & HorizontalMoveTypes;
            MoveTypes otherType = info.MoveType & HorizontalMoveTypes;
            if (ownType == MoveTypes.Fixed)
            {
                return otherType == MoveTypes.Fixed;
            }
            if (ownType == MoveTypes.LinearMoveX)
            {
                return otherType == MoveTypes.LinearMoveX;
            }
            return false;
        }

        /// <summary>
        /// Gets whether the vertical position does not change.
        /// </summary>
        public bool IsVerticallyFixed
        {
            get { return (MoveType & VerticalMoveTypes) == MoveTypes.Fixed; }
        }

        /// <summary>
        /// Gets whether the horizontal position does not change.
        /// </summary>
        public bool IsHorizontallyFixed
        {
            get { return (MoveType & HorizontalMoveTypes) == MoveTypes.Fixed; }
        }

        internal PointD GetNewLocation(PointD delta)
        {
            return new PointD(GetNewX(delta.X), GetNewY(delta.Y));
        }

        /// <summary>
        /// Gets the new x coordinate for the given horizontal offset.
        /// </summary>
        public double GetNewX(double deltaX)
        {
            // An anchored item takes the anchor's new X, so it follows the anchor exactly.
            if (HorizontalAnchor != null)
            {
                return HorizontalAnchor.GetNewX(deltaX);
            }
            // Only the linear bit is tested; an item that is only scaled keeps its original X
            // here. Example: original X 10, delta 4 gives 14 when linear, 10 otherwise.
            if ((moveType & MoveTypes.LinearMoveX) != MoveTypes.Fixed)
            {
                return originalLocation.X + deltaX;
            }
            return originalLocation.X;
        }

        /// <summary>
        /// Gets the new y coordinate for the given vertical offset.
        /// </summary>
        public double GetNewY(double deltaY)
        {
            if (VerticalAnchor != null)
            {
                return VerticalAnchor.GetNewY(deltaY);
            }
            // Only the linear bit counts; an item that is only scaled keeps its original Y.
            if ((moveType & MoveTypes.LinearMoveY) != MoveTypes.Fixed)
            {
                return originalLocation.Y + deltaY;
            }
            return originalLocation.Y;
        }
    }
}
