using System;
using System.Windows;
using zaldaNia.Geometry;
namespace zxGs
{
	/// <summary>
	/// Implements a <see cref="T:zxGs.Ex9P`1" /> that 
	/// lets an item snap to a grid according to a given <see cref="T:zxGs.RgJ3" />. 
	/// </summary>
    public class GridSnapInterceptor<TItem> : Ex9P<TItem>
    {
        private RgJ3 gridInfo;
        /// <summary>
        /// Initializes a new instance of the <see cref="GridSnapInterceptor{TItem}"/> class.
        /// </summary>
        /// <param name="gridStep">The grid step.</param>
        public GridSnapInterceptor(double gridStep)
            : this(new RgJ3(gridStep))
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="GridSnapInterceptor{TItem}"/> class.
        /// </summary>
        /// <param name="width">The grid step in x direction.</param>
        /// <param name="height">The grid step in y direction.</param>
        public GridSnapInterceptor(double width, double height)
            : this(new RgJ3(width, height, PointD.Origin))
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="GridSnapInterceptor{TItem}"/> class.
        /// </summary>
        /// <param name="gridInfo">The grid data.</param>
        public GridSnapInterceptor([Fxfb] RgJ3 gridInfo)
        {
            // This constructor does not check for null; only the GridInfo setter does.
            this.gridInfo = gridInfo;
        }
        /// <summary>
        /// Gets or sets the grid data.
        /// </summary>
        /// <value>The grid data.</value>
        [Fxfb]
        public RgJ3 GridInfo
        {
            get
            {
                return gridInfo;
            }
            set
            {
                if (value == null)
                {
                    // A null grid is rejected here because SnapToGrid reads gridInfo without
                    // checking it.
                    throw new ArgumentNullException();
                }
                gridInfo = value;
            }
        }
        /// <summary>
        /// Gets the grid step size in x direction.
        /// </summary>
        /// <value>The grid step size in x direction.</value>
        public double GridWidth
        {
            get
            {
                return GridInfo.MgJS;
            }
        }
        /// <summary>
        /// Gets the grid step size in y direction.
        /// </summary>
        /// <value>The grid step size in y direction.</value>
        public double GridHeight
        {
            get
            {
                return GridInfo.fgJM;
            }
        }
        /// <summary>
        /// Gets the grid origin.
        /// </summary>
        /// <value>The grid origin.</value>
        public PointD GridOrigin
        {
            get
            {
                return GridInfo.Origin;
            }
        }
        /// <summary>
        /// Snaps the given location to the grid and writes the result back if it changed.
        /// </summary>
        /// <param name="context">The current input context.</param>
        /// <param name="item">The item for that new location is about to be set.</param>
        /// <param name="location">The location that should get snapped.</param>
        /// <param name="xSnapPolicy">Determines how the x-coordinate is snapped.</param>
        /// <param name="ySnapPolicy">Determines how the y-coordinate is snapped.</param>
        /// <returns><see langword="true" /> if at least one coordinate has been snapped, otherwise <see langword="false" />.</returns>
        /// <remarks>
        /// Each coordinate is either left alone, rounded to the nearest grid line,
        /// or moved to the next grid line above or below it, depending on its policy.
        /// </remarks>
        public virtual bool SnapToGrid(ex9E context, TItem item, jxOa location, ExOf xSnapPolicy, ExOf ySnapPolicy)
        {
            double width = gridInfo.MgJS;
            double height = gridInfo.fgJM;
            double originX = gridInfo.Origin.X;
            double originY = gridInfo.Origin.Y;
            double x = location.X;
            double y = location.Y;
            bool snappedX;
            bool snappedY;
            double newX;
            double newY;
            if (xSnapPolicy == ExOf.None)
            {
                snappedX = false;
                newX = x;
            }
            else
            {
                // Snapping is done relative to the grid origin and shifted back afterwards.
                // Example: origin 10, width 5, x 22 gives offset 12, nearest line 10, result 20.
                double offsetX = x - originX;
                if (offsetX < 0.0)
                {
                    // Negative offsets are rounded on their magnitude with ties away from zero, so
                    // -2.5 at width 5 gives -5.
                    newX = Math.Round(-offsetX / width, MidpointRounding.AwayFromZero) * -width;
                }
                else
                {
                    // Math.Round rounds ties to even here, so at width 5 an offset of 2.5 gives 0
                    // and 7.5 gives 10, unlike the negative branch.
                    newX = Math.Round(offsetX / width) * width;
                }
                if (xSnapPolicy == ExOf.ToGreater)
                {
                    // ToGreater moves a value rounded down to the next line above: offset 2 at
                    // width 5 rounds to 0 and becomes 5. A value already on a line stays.
                    if (newX < offsetX)
                    {
                        newX += width;
                    }
                }
                else if (xSnapPolicy != ExOf.ToNearest)
                {
                    if (newX > offsetX)
                    {
                        newX -= width;
                    }
                }
                newX += originX;
                snappedX = true;
            }
            if (ySnapPolicy == ExOf.None)
            {
                snappedY = false;
                newY = y;
            }
            else
            {
                double offsetY = y - originY;
                if (offsetY < 0.0)
                {
                    newY = Math.Round(-offsetY / height, MidpointRounding.AwayFromZero) * -height;
                }
                else
                {
                    newY = Math.Round(offsetY / height) * height;
                }
                if (ySnapPolicy == ExOf.ToGreater)
                {
                    if (newY < offsetY)
                    {
                        newY += height;
                    }
                }
                else if (ySnapPolicy != ExOf.ToNearest)
                {
                    if (newY > offsetY)
                    {
                        newY -= height;
                    }
                }
                newY += originY;
                snappedY = true;
            }
            // The location is written only when a coordinate changed, and both coordinates are
            // written together.
            if (x != newX || y != newY)
            {
                location.X = newX;
                location.Y = newY;
            }
            // True whenever either policy is not None, even if the location was already on the
            // grid.
            return snappedX | snappedY;
        }
    }
}
