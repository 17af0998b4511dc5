using System.Reflection;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing.Common
{
    /// <summary>
    /// The EdgeStyle that renders edges with no visualization.
    /// </summary>
    /// <remarks>
    /// The default id reference is <seealso cref="Instance"/>.
    /// </remarks>
    [Obfuscation(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = false)]
    [zaldaNia.jalsaTro.GraphML.Writer.SingletonSerialization]
    public sealed class VoidEdgeStyle : NoOpStyle<IEdge>, IEdgeStyle
    {
        /// <summary>
        /// Gets a singleton instance of this edge style.
        /// </summary>
        public static readonly IEdgeStyle Instance = new VoidEdgeStyle();

        /// <summary>
        /// Private so that only the shared Instance exists, which the singleton serialization
        /// attribute relies on.
        /// </summary>
        private VoidEdgeStyle()
        {
        }

        /// <summary>
        /// Gets the renderer implementation that provides the rendering and
        /// hit-testing logic.
        /// </summary>
        /// <value>
        /// The renderer implementation that provides the rendering and
        /// hit-testing logic.
        /// </value>
        public IEdgeStyleRenderer Renderer
        {
            // Edges with this style still get their hit tests, path measures and other lookups
            // through this shared renderer.
            get { return EdgeVisualCreatorProvider.Instance; }
        }
    }
}
