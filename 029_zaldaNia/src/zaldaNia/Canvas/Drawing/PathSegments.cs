namespace zaldaNia.Canvas.Drawing.Markup
{
    using System.ComponentModel;
    using zaldaNia.Canvas.Geometry.Structs;

    /// <summary>
    /// Closes the current figure. Connects the last point in the current figure to the 
    /// latest starting point (if different) using a straight line segment and establishes 
    /// a new current position.
    /// </summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class Close : IPathSegment
    {
        /// <summary>
        /// Carries no coordinates; the builder connects back to the start of the current figure.
        /// </summary>
        void IPathSegment.AppendTo(IPathBuilder path)
        {
            path.Close();
        }
    }
    /// <summary>
    /// Draws a quadratic bezier from the current point to the specified location that uses 
    /// the specified control point for the curve.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public sealed class QuadTo : IPathSegment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QuadTo"/> class.
        /// </summary>
        public QuadTo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuadTo"/> class.
        /// </summary>
        /// <param name="cp1x">The x position of the ControlPoint.</param>
        /// <param name="cp1y">The y position of the ControlPoint.</param>
        /// <param name="x">The x position of the Point.</param>
        /// <param name="y">The y position of the Point.</param>
        public QuadTo(double cp1x, double cp1y, double x, double y)
        {
            point.X = x;
            point.Y = y;
            controlPoint.X = cp1x;
            controlPoint.Y = cp1y;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuadTo"/> class.
        /// </summary>
        /// <param name="cp">Control Point.</param>
        /// <param name="p">Point.</param>
        public QuadTo(PointD cp, PointD p)
        {
            point = p;
            controlPoint = cp;
        }

        /// <summary>
        /// Gets or sets the target point.
        /// </summary>
        /// <value>The target point</value>
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public PointD Point
        {
            get { return point; }
            set { point = value; }
        }

        /// <summary>
        /// Gets or sets the control point.
        /// </summary>
        /// <value>The control point</value>
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public PointD ControlPoint
        {
            get { return controlPoint; }
            set { controlPoint = value; }
        }

        void IPathSegment.AppendTo(IPathBuilder path)
        {
            // The control point comes first, in the same order as the constructor arguments.
            path.QuadTo(controlPoint.X, controlPoint.Y, point.X, point.Y);
        }

        private PointD point;
        private PointD controlPoint;
    }
    /// <summary>
    /// Draws a cubic bezier from the current point to the specified location that uses 
    /// that specified control points for the curve.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public sealed class CubicTo : IPathSegment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CubicTo"/> class.
        /// </summary>
        public CubicTo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CubicTo"/> class.
        /// </summary>
        /// <param name="cp1x">The x position of the first ControlPoint</param>
        /// <param name="cp1y">The y position of the first ControlPoint</param>
        /// <param name="cp2x">The x position of the second ControlPoint</param>
        /// <param name="cp2y">The y position of the second ControlPoint</param>
        /// <param name="x">The x position of the Point</param>
        /// <param name="y">The y position of the Point</param>
        public CubicTo(double cp1x, double cp1y, double cp2x, double cp2y, double x, double y)
        {
            point.X = x;
            point.Y = y;
            controlPoint1.X = cp1x;
            controlPoint1.Y = cp1y;
            controlPoint2.X = cp2x;
            controlPoint2.Y = cp2y;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CubicTo"/> class.
        /// </summary>
        /// <param name="cp1">Control Point 1.</param>
        /// <param name="cp2">Control Point 2.</param>
        /// <param name="p">Point.</param>
        public CubicTo(PointD cp1, PointD cp2, PointD p)
        {
            point = p;
            controlPoint1 = cp1;
            controlPoint2 = cp2;
        }
        /// <summary>
        /// Gets or sets the target point.
        /// </summary>
        /// <value>The target point</value>
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public PointD Point
        {
            get { return point; }
            set { point = value; }
        }

        /// <summary>
        /// Gets or sets the second control point.
        /// </summary>
        /// <value>The second control point</value>
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public PointD ControlPoint2
        {
            get { return controlPoint2; }
            set { controlPoint2 = value; }
        }

        /// <summary>
        /// Gets or sets the first control point.
        /// </summary>
        /// <value>The first control point</value>
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public PointD ControlPoint1
        {
            get { return controlPoint1; }
            set { controlPoint1 = value; }
        }

        void IPathSegment.AppendTo(IPathBuilder path)
        {
            // Both control points precede the end point, in the same order as the constructor
            // arguments.
            path.CubicTo(controlPoint1.X, controlPoint1.Y, controlPoint2.X, controlPoint2.Y, point.X, point.Y);
        }

        private PointD point;
        private PointD controlPoint1;
        private PointD controlPoint2;
    }
    /// <summary>
    /// Draws a line from the current point to the specified location and establishes a new current position.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public sealed class LineTo : IPathSegment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LineTo"/> class.
        /// </summary>
        public LineTo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineTo"/> class.
        /// </summary>
        /// <param name="x">The x position of the Point</param>
        /// <param name="y">The y position of the Point</param>
        public LineTo(double x, double y)
        {
            point.X = x;
            point.Y = y;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineTo"/> class.
        /// </summary>
        /// <param name="p">Point.</param>
        public LineTo(PointD p)
        {
            point = p;
        }

        /// <summary>
        /// Gets or sets the target point.
        /// </summary>
        /// <value>The target point</value>
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public PointD Point
        {
            get { return point; }
            set { point = value; }
        }

        void IPathSegment.AppendTo(IPathBuilder path)
        {
            path.LineTo(point.X, point.Y);
        }

        private PointD point;
    }
    /// <summary>
    /// Starts a new figure at the specified point.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public sealed class MoveTo : IPathSegment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MoveTo"/> class.
        /// </summary>
        public MoveTo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MoveTo"/> class.
        /// </summary>
        /// <param name="x">The x position of the Point</param>
        /// <param name="y">The y position of the Point</param>
        public MoveTo(double x, double y)
        {
            point.X = x;
            point.Y = y;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MoveTo"/> class.
        /// </summary>
        /// <param name="p">Point.</param>
        public MoveTo(PointD p)
        {
            point = p;
        }

        /// <summary>
        /// Gets or sets the start point.
        /// </summary>
        /// <value>The start point</value>
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public PointD Point
        {
            get { return point; }
            set { point = value; }
        }

        void IPathSegment.AppendTo(IPathBuilder path)
        {
            // Starts a new figure; a later Close connects back to this point.
            path.MoveTo(point.X, point.Y);
        }

        private PointD point;
    }
}
