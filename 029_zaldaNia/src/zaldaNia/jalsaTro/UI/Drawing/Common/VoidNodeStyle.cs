/*
 * Node style that draws nothing. Because the constructor is private, it is available only as the
 * shared Instance, and its renderer is the shared VoidRenderer.Instance.
 */
using System.Reflection;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Drawing.Common;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing.Common
{
    /// <summary>
    /// Singleton-enabled node style implementation that renders nothing.
    /// </summary>
    [SingletonSerialization]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
    public sealed class VoidNodeStyle : NoOpStyle<INode>, INodeStyle {
        /// <summary>
        /// Private, so Instance is the only object of this class.
        /// </summary>
        VoidNodeStyle() {}

        /// <inheritdoc />
        public INodeStyleRenderer Renderer
        {
            // Every call returns the same renderer object, so nothing is allocated per query.
            get { return VoidRenderer.Instance; }
        }

        /// <summary>
        /// The singleton instance.
        /// </summary>
        public static readonly INodeStyle Instance = new VoidNodeStyle();
    }
}
