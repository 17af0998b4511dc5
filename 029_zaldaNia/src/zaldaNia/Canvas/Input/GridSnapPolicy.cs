using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using System;

namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// Snapping point provider that supports grid snapping.
    /// </summary>
    /// <typeparam name="T">The type of the element to snap to.</typeparam>
    /// <typeparamref name="T"/> allows specializing this class for a given use case, or just set it to <see cref="object"/>.
    public class GridSnapPolicy<T>
        : IGridSnapper<T>
    {
        private GridInfo gridInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridSnapPolicy{T}"/> class.
        /// </summary>
        /// <param name="gridWidth">Width of the grid.</param>
        public GridSnapPolicy(double gridWidth)
            : this(new GridInfo(gridWidth))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridSnapPolicy{T}"/> class.
        /// </summary>
        /// <param name="gridWidth">The grid width.</param>
        /// <param name="gridHeight">The grid height.</param>
        public GridSnapPolicy(double gridWidth, double gridHeight)
            : this(new GridInfo(gridWidth, gridHeight, PointD.Origin))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridSnapPolicy{T}"/> class.
        /// </summary>
        /// <param name="gridInfo">The GridInfo.</param>
        public GridSnapPolicy([NotNull] GridInfo gridInfo)
        {
            this.gridInfo = gridInfo;
        }

        /// <summary>
        /// Gets or sets the grid info.
        /// </summary>
        [NotNull]
        public GridInfo GridInfo
        {
            get { return gridInfo; }
            set
            {
                // Snapping reads the spacings and origin from this object on every call, so a null
                // value is rejected here.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                gridInfo = value;
            }
        }

        /// <summary>
        /// Gets the the horizontal grid width.
        /// </summary>
        public double HorizontalGridWidth
        {
            get { return GridInfo.HorizontalSpacing; }
        }

        /// <summary>
        /// Gets the vertical grid width.
        /// </summary>
        public double VerticalGridWidth
        {
            get { return GridInfo.VerticalSpacing; }
        }

        /// <summary>
        /// Gets the grid origin.
        /// </summary>
        public PointD GridOrigin
        {
            get { return GridInfo.Origin; }
        }

        /// <summary>
        /// Snaps the location to the grid.
        /// </summary>
        public virtual bool SnapToGrid(IInputModeContext context, T item, IMutablePoint point, SnapPolicy xSnapPolicy, SnapPolicy ySnapPolicy)
        {
            var w = gridInfo.HorizontalSpacing;
            var h = gridInfo.VerticalSpacing;
            var originX = gridInfo.Origin.X;
            var originY = gridInfo.Origin.Y;

            var x = point.X;
            var y = point.Y;

            var adjustedX = false;
            double nx;
            if (xSnapPolicy == SnapPolicy.NoSnapping)
            {
                nx = x;
            }
            else
            {
                var dx = x - originX;
                if (dx >= 0)
                {
                    // Rounds the distance from the origin, with midpoint ties going away from the
                    // origin, so the rounding is mirrored on both sides. Example: w = 10, dx = 15
                    // gives 20, and dx = -15 gives -20.
                    nx = Math.Round(dx / w, MidpointRounding.AwayFromZero) * w;
                }
                else
                {
                    // Rounds the magnitude and then reapplies the sign, so a negative offset snaps
                    // the same way a positive one does, just mirrored.
                    nx = Math.Round(-dx / w, MidpointRounding.AwayFromZero) * -w;
                }
                switch (xSnapPolicy)
                {
                    case SnapPolicy.ToNearest:
                        break;
                    case SnapPolicy.ToGreater:
                    {
                        // When the point sits exactly on a grid line, nx equals dx and nothing
                        // moves. Example: w = 10, dx = 12 rounds to 10, which is below 12, so it
                        // steps up to 20.
                        if (nx < dx)
                        {
                            nx += w;
                        }
                    }
                        break;
                    // Every policy other than None, ToNearest and ToGreater lands here and snaps
                    // to the next lower grid line.
                    default:
                    {
                        if (nx > dx)
                        {
                            nx -= w;
                        }
                    }
                        break;
                }
                // The snapping is computed relative to the grid origin, so the origin has to be
                // added back before the result is used.
                nx += originX;
                // Reports an adjustment for any snapping policy, even when the point was already
                // on the grid and did not move.
                adjustedX = true;
            }

            bool adjustedY;
            double ny;
            if (ySnapPolicy == SnapPolicy.NoSnapping)
            {
                adjustedY = false;
                ny = y;
            }
            else
            {
                var dy = y - originY;
                if (dy >= 0)
                {
                    ny = Math.Round(dy / h, MidpointRounding.AwayFromZero) * h;
                }
                else
                {
                    ny = Math.Round(-dy / h, MidpointRounding.AwayFromZero) * -h;
                }
                switch (ySnapPolicy)
                {
                    case SnapPolicy.ToNearest:
                        break;
                    case SnapPolicy.ToGreater:
                    {
                        if (ny < dy)
                        {
                            ny += h;
                        }
                    }
                        break;
                    default:
                    {
                        if (ny > dy)
                        {
                            ny -= h;
                        }
                    }
                        break;
                }
                ny += originY;
                adjustedY = true;
            }

            // The point is only written when a coordinate actually changed. When it is written,
            // both coordinates are set, including one whose policy is None, which keeps its
            // original value.
            if (x != nx || y != ny)
            {
                point.X = nx;
                point.Y = ny;
            }
            // Returns true if either axis was snapped, not whether the point moved.
            return adjustedX || adjustedY;
        }
    }
}
