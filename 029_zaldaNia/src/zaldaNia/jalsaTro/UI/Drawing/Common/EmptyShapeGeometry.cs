/*
 * Null-object shape geometry reached through one shared instance: intersection queries give no
 * point, every point tests as outside, and there is no outline.
 */
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Canvas.Drawing;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Drawing.Common {
    /// <summary>
    /// An <see cref="IShapeGeometry"/> that has no shape: no intersection, no inside and no outline.
    /// </summary>
    [zaldaNia.jalsaTro.GraphML.Writer.SingletonSerialization]
    public sealed class EmptyShapeGeometry : IShapeGeometry {

        public PointD? GetIntersection(PointD inner, PointD outer) { return null; }

        public bool IsInside(PointD point) { return false; }

        /// <summary>
        /// Returns null rather than an empty path, so callers must handle a missing outline
        /// themselves.
        /// </summary>
        public GeometryPath GetOutline() { return null; }
        
        /// <summary>
        /// The private constructor leaves Instance as the only object of this type.
        /// </summary>
        private EmptyShapeGeometry() { }

        public static readonly IShapeGeometry Instance = new EmptyShapeGeometry();
        
    }

}
