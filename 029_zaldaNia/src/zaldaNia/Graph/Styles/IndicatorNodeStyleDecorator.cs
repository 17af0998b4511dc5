using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Controls;
using zaldaNia.Geometry;

namespace zaldaNia.Graph.Styles
{
    /// <summary>
    /// A decorator for <see cref="T:zaldaNia.Graph.Styles.INodeStyle" />s that show an indicator rendering for the node, e.g. for node selection.
    /// </summary>
    [ContentProperty("Wrapped")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
    public class IndicatorNodeStyleDecorator : zxGs.Fxkm, ICloneable
    {
        private zxGs.Fxkm wrapped;

        private StyleDecorationZoomPolicy zoomPolicy;

        private InsetsD padding;

        /// <summary>
        /// Gets the <see cref="T:zaldaNia.Graph.Styles.INodeStyle" /> instance to use for rendering.
        /// </summary>
        /// <remarks>
        /// If <c>null</c>, the node's <see cref="P:zaldaNia.Graph.INode.Style" /> will be used
        /// (unless it is the <see cref="T:zaldaNia.Graph.Styles.IndicatorNodeStyleDecorator" /> itself, in which case
        /// a default <see cref="T:zaldaNia.Graph.Styles.ShapeNodeStyle" /> will be used instead).
        /// </remarks>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(null)]
        [zxGs.CanBeNull]
        public zxGs.Fxkm Wrapped
        {
            get
            {
                return this.wrapped;
            }
            private set
            {
                this.wrapped = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="T:zaldaNia.Controls.StyleDecorationZoomPolicy" />.
        /// </summary>
        /// <value>The default is <see cref="F:zaldaNia.Controls.StyleDecorationZoomPolicy.ViewCoordinates" />.</value>
        [zxGs.Fxfb]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(typeof(StyleDecorationZoomPolicy), "ViewCoordinates")]
        public StyleDecorationZoomPolicy ZoomPolicy
        {
            get
            {
                return this.zoomPolicy;
            }
            set
            {
                this.zoomPolicy = value;
            }
        }

        /// <summary>
        /// Gets or sets the padding between the node's layout and its indicator.
        /// </summary>
        /// <value>The default is 0.</value>
        [DefaultValue(typeof(InsetsD), "0")]
        [zxGs.Fxfb]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public InsetsD Padding
        {
            get
            {
                return this.padding;
            }
            set
            {
                this.padding = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:zaldaNia.Graph.Styles.IndicatorNodeStyleDecorator" /> class.
        /// </summary>
        /// <param name="wrapped">The node style that is used for the indicator rendering, or <c>null</c> to use the node's own style.</param>
        public IndicatorNodeStyleDecorator([zxGs.CanBeNull] zxGs.Fxkm wrapped = null)
        {
            this.Wrapped = wrapped;
            this.ZoomPolicy = StyleDecorationZoomPolicy.ViewCoordinates;
            this.Padding = new InsetsD(0.0);
        }

        /// <summary>
        /// Shallow copy: both copies share the same wrapped style instance.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Always the shared singleton renderer, which keeps state only per call.
        /// </summary>
        public zxGs.Nxna Renderer
        {
            get
            {
                return zxGs.IndicatorNodeStyleRenderer.Instance;
            }
        }
    }
}
