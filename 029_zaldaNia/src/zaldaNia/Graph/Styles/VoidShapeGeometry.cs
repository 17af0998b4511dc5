/*
 * Shape geometry with no area: no point is inside it, no line intersects it, and its outline is an
 * empty path. The private constructor means the static Instance is the only object of this type,
 * and Instance is what other styles return as their fallback geometry.
 */
using System.Reflection;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;
using zaldaNia.GraphML;

namespace zaldaNia.Graph.Styles
{
    /// <summary>
    /// Serializable implementation of an "empty" geometry.
    /// </summary>
    [SingletonSerialization]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    [GraphMLAttribute(XmlNamespace = "http://www.zaldania.com/xml/jalsatro-common/3.0")]
    public sealed class VoidShapeGeometry : IShapeGeometry
    {
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [NotNull]
        [GraphMLAttribute(Name = "Instance")]
        public static readonly IShapeGeometry Instance = new VoidShapeGeometry();

        VoidShapeGeometry() { }

        public PointD? GetIntersection(PointD p, PointD c)
        {
            // Null means no intersection was found.
            return null;
        }

        public bool IsInside(PointD point)
        {
            return false;
        }

        public GraphicsPath GetOutline()
        {
            // A fresh path is returned on each call, so callers can modify it without affecting
            // one another.
            return new GraphicsPath(16);
        }
    }
}
