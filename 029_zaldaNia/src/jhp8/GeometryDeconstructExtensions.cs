namespace jhp8 {
    using Glo;
    using jhp8;
    using lpek;
    using System.Windows.Media.Media3D;

    /// <summary>
    /// Extension methods that split geometry values into their individual components.
    /// </summary>
    public static class GeometryDeconstructExtensions {
        /// <summary>
        /// Splits a WPF point into its coordinates.
        /// </summary>
        /// <param name="point">The point to split.</param>
        /// <param name="x">the X-coordinate of the point.</param>
        /// <param name="y">the Y-coordinate of the point.</param>
        public static void Deconstruct([Lh03] this IPoint point, out double x, out double y) {
            { x = point.X; y = point.Y; return; };
        }

        /// <summary>
        /// Splits a <see cref="zaldaNia.Geometry.PointD"/> into its coordinates.
        /// </summary>
        /// <param name="point">The point to split.</param>
        /// <param name="x">The x-coordinate of the point.</param>
        /// <param name="y">The y-coordinate of the point.</param>
        /// <see cref="zaldaNia.Geometry.PointD.X"/>
        /// <see cref="zaldaNia.Geometry.PointD.Y"/>
        public static void Deconstruct([Lh03] this zaldaNia.Geometry.PointD point, out double x, out double y) {
            { x = point.X; y = point.Y; return; };
        }

        /// <summary>
        /// Returns the X-, Y-, Width and Height of this instance.
        /// </summary>
        /// <param name="rectangle">This instance.</param>
        /// <param name="x">the Return the X-coordinate.</param>
        /// <param name="y">the Return the Y-coordinate.</param>
        /// <param name="width">Return Width value.</param>
        /// <param name="height">Return Height value.</param>
        public static void Deconstruct([Lh03] this rhbh rectangle, out double x, out double y, out double width, out double height) {
            { x = rectangle.X; y = rectangle.Y; width = rectangle.Width; height = rectangle.Height; return; };
        }

        /// <summary>
        /// Returns the X-, Y-, Width and Height of this instance.
        /// </summary>
        /// <param name="rectangle">This instance.</param>
        /// <param name="x">the Return the X-coordinate.</param>
        /// <param name="y">the Return the Y-coordinate.</param>
        /// <param name="width">Return Width value.</param>
        /// <param name="height">Return Height value.</param>
        /// <see cref="zaldaNia.Geometry.RectD.X"/>
        /// <see cref="zaldaNia.Geometry.RectD.Y"/>
        /// <see cref="zaldaNia.Geometry.RectD.Width"/>
        /// <see cref="zaldaNia.Geometry.RectD.Height"/>
        public static void Deconstruct([Lh03] this zaldaNia.Geometry.RectD rectangle, out double x, out double y, out double width, out double height) {
            { x = rectangle.X; y = rectangle.Y; width = rectangle.Width; height = rectangle.Height; return; };
        }

        /// <summary>
        /// Splits a WPF size into its width and height.
        /// </summary>
        /// <param name="size">the size to split.</param>
        /// <param name="width">Returns the width portion of the size.</param>
        /// <param name="height">Returns the height portion of the size.</param>
        public static void Deconstruct([Lh03] this ISize size, out double width, out double height) {
            { width = size.Width; height = size.Height; return; };
        }

        /// <summary>
        /// Splits a <see cref="zaldaNia.Geometry.SizeD"/> into its width and height.
        /// </summary>
        /// <param name="size">the size to split.</param>
        /// <param name="width">Returns the width portion of the <see cref="zaldaNia.Geometry.SizeD"/>.</param>
        /// <param name="height">Returns the height portion of the <see cref="zaldaNia.Geometry.SizeD"/>.</param>
        /// <see cref="zaldaNia.Geometry.SizeD.Width"/>
        /// <see cref="zaldaNia.Geometry.SizeD.Height"/>
        public static void Deconstruct([Lh03] this zaldaNia.Geometry.SizeD size, out double width, out double height) {
            { width = size.Width; height = size.Height; return; };
        }

        /// <summary>
        /// Gets the left, top, right, and bottom insets, respectively.
        /// </summary>
        /// <param name="insets">This instance.</param>
        /// <param name="left">Returns <see cref="zaldaNia.Geometry.InsetsD.Left"/>.</param>
        /// <param name="top">Returns <see cref="zaldaNia.Geometry.InsetsD.Top"/>.</param>
        /// <param name="right">Returns <see cref="zaldaNia.Geometry.InsetsD.Right"/>.</param>
        /// <param name="bottom">Returns <see cref="zaldaNia.Geometry.InsetsD.Bottom"/>.</param>
        public static void Deconstruct([Lh03] this zaldaNia.Geometry.InsetsD insets, out double left, out double top, out double right, out double bottom) {
            { left = insets.Left; top = insets.Top; right = insets.Right; bottom = insets.Bottom; return; };
        }

        /// <summary>
        /// Splits a tangent into its point and direction.
        /// </summary>
        /// <param name="tangent">This instance.</param>
        /// <param name="point">Returns the point of the tangent.</param>
        /// <param name="direction">Returns the direction of the tangent.</param>
        public static void Deconstruct([Lh03] this yRsD tangent, out zaldaNia.Geometry.PointD point, out zaldaNia.Geometry.PointD direction) {
            { point = tangent.Point; direction = tangent.sRsI(); return; };
        }
    }
}
