namespace zaldaNia.Canvas
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Windows;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Support;

    /// <summary>
    /// Info class that describes the grid layout.
    /// </summary>
    /// <remarks>
    /// The grid is represented by points <code>(Origin.X + i*HorizontalSpacing, Origin.Y + j*VerticalSpacing)</code> where <code>i</code> and
    /// <code>j</code> are integers.
    /// </remarks>
    public class GridInfo
    {
        private double horizontalSpacing;
        private double verticalSpacing;
        private PointD origin;

        /// <summary>
        /// Creates a new instance of the GridInfo class with default values.
        /// </summary>
        /// <remarks>Default values are <see cref="HorizontalSpacing">HorizontalSpacing =
        /// 25</see>, <see cref="VerticalSpacing">VerticalSpacing = 25</see> and
        /// <see cref="Origin">Origin = (0,0)</see>.</remarks>
        public GridInfo() : this(25)
        {
        }

        /// <summary>
        /// Creates a new instance of the GridInfo class using the specified grid spacing values.
        /// </summary>
        /// <param name="gridSpacing">The grid spacing to be set on both axes.</param>
        /// <remarks>
        /// Default value for <see cref="Origin">Origin</see> is (0,0).
        /// </remarks>
        public GridInfo(double gridSpacing)
            : this(gridSpacing, gridSpacing, PointD.Origin) {}

        /// <summary>
        /// Creates a new instance of the GridInfo class using the specified horizontal and vertical spacing as well as origin values.
        /// </summary>
        /// <param name="horizontalSpacing">The horizontal spacing to be set for the grid.</param>
        /// <param name="verticalSpacing">The vertical spacing to be set for the grid.</param>
        /// <param name="origin">The grid origin.</param>
        public GridInfo(double horizontalSpacing, double verticalSpacing, PointD origin)
        {
            // Assigning through the property setters applies the positive-value checks during
            // construction, so a zero or negative spacing throws here.
            HorizontalSpacing = horizontalSpacing;
            VerticalSpacing = verticalSpacing;
            Origin = origin;
        }

        /// <summary>
        /// Gets or sets the grid spacing in horizontal direction.
        /// </summary>
        /// <value>Default value is 25.</value>
        /// <exception cref="ArgumentOutOfRangeException">If a value that is not positive is supplied.</exception>
        [DefaultValue(25d)]
        public double HorizontalSpacing
        {
            get { return horizontalSpacing; }
            set
            {
                // Zero is rejected as well, because the grid painters divide by the spacing.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("Value must be positive.");
                }
                horizontalSpacing = value;
            }
        }

        /// <summary>
        /// Gets or sets the grid spacing in vertical direction.
        /// </summary>
        /// <value>Default value is 25.</value>
        /// <exception cref="ArgumentOutOfRangeException">If a value that is not positive is supplied.</exception>
        [DefaultValue(25d)]
        public double VerticalSpacing
        {
            get { return verticalSpacing; }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("Value must be positive.");
                }
                verticalSpacing = value;
            }
        }

        /// <summary>
        /// Gets or sets the grid origin.
        /// </summary>
        /// <value>Default value is (0,0).</value>
        [DefaultValue(typeof (PointD), "0,0")]
        public PointD Origin
        {
            get { return origin; }
            set { origin = value; }
        }
    }
}
