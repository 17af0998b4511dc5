using UIClasses = System.Windows;
using UIMedia = System.Windows.Media;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.GraphML.Writer;

namespace zaldaNia.jalsaTro.UI.Drawing.Common
{
    /// <summary>
    /// A node renderer whose shape geometry is always empty.
    /// </summary>
    [SingletonSerialization]
    public sealed class ShapeGeometryProvider : StyleRendererBase<Model.INode, Drawing.INodeStyle>, INodeStyleRenderer
    {
        /// <summary>
        /// Private so that the shared Instance is the only object of this type, which matches the
        /// singleton serialization attribute.
        /// </summary>
        private ShapeGeometryProvider()
            : base()
        {
        }

        /// <summary>
        /// Ignores both the node and the style and returns the shared empty geometry, so every node
        /// drawn with this renderer has the same geometry.
        /// </summary>
        public Drawing.IShapeGeometry GetShapeGeometry(Model.INode node, Drawing.INodeStyle style)
        {
            return EmptyShapeGeometry.Instance;
        }

        /// <summary>
        /// A singleton instance of the class <see cref="ShapeGeometryProvider"/>.
        /// </summary>
        public static readonly INodeStyleRenderer Instance = new ShapeGeometryProvider();
    }

    /// <summary>
    /// A port renderer that adds nothing to the base renderer.
    /// </summary>
    [SingletonSerialization]
    public sealed class VoidPortStyleRenderer : StyleRendererBase<Model.IPort, IPortStyle>, IPortStyleRenderer
    {
        /// <summary>
        /// Private so that only the shared Instance exists.
        /// </summary>
        private VoidPortStyleRenderer()
            : base()
        {
        }

        /// <summary>
        /// A singleton instance of the class <see cref="VoidPortStyleRenderer"/>.
        /// </summary>
        public static readonly IPortStyleRenderer Instance = new VoidPortStyleRenderer();
    }
}
