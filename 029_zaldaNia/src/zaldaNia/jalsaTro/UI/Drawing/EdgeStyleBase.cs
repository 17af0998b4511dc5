namespace zaldaNia.jalsaTro.UI.Drawing
{
	using System;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using zaldaNia.jalsaTro.UI.Model;
    using zaldaNia.Canvas.Drawing;
    using zaldaNia.Canvas.Input;
    using zaldaNia.Canvas.Model;
    using zaldaNia.Canvas.Geometry;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Support;
    using zaldaNia.Support.Annotations;
    using zaldaNia.jalsaTro.GraphML.Writer;
    
    /// <summary>
    /// Abstract base class for edge styles that hold a source and a target arrow
    /// and delegate their visualization to an <see cref="IEdgeStyleRenderer"/>.
    /// </summary>
	public abstract class EdgeStyleBase : IEdgeStyle, IEdgeArrows
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EdgeStyleBase"/> class.
        /// </summary>
        /// <param name="styleRenderer">The edge style renderer.</param>
        protected EdgeStyleBase(IEdgeStyleRenderer styleRenderer)
        {
            // The renderer is fixed at construction; Renderer returns it unchanged and Clone
            // copies the reference, so clones share it.
            this.renderer = styleRenderer;
        }

        private readonly IEdgeStyleRenderer renderer;

        /// <summary>
        /// Both arrows start as DefaultArrow.None, so a style without explicit arrows draws no
        /// arrow heads.
        /// </summary>
        private IArrowStyle targetArrow = DefaultArrow.None;
        /// <summary>
        /// Gets or sets the target <see cref="IArrowStyle"/> of this style implementation.
        /// </summary>
        /// <value>Default value is <see cref="DefaultArrow.None" />.</value>
        [Obfuscation(Exclude=true, StripAfterObfuscation = false)]
        [GraphML(Serializable = true)]
        public IArrowStyle TargetArrow
        {
            get { return targetArrow; }
            // No null check: null is stored as given, unlike the None default.
            set { targetArrow = value; }
        }

        private IArrowStyle sourceArrow = DefaultArrow.None;
        /// <summary>
        /// Gets or sets the source <see cref="IArrowStyle"/> of this style implementation.
        /// </summary>
        /// <value>Default value is <see cref="DefaultArrow.None" />.</value>
        [Obfuscation(Exclude=true, StripAfterObfuscation = false)]
        [GraphML(Serializable = true)]
        public IArrowStyle SourceArrow
        {
            get { return sourceArrow; }
            set { sourceArrow = value; }
        }

        #region IEdgeStyle Members
        /// <summary>
        /// Gets the renderer for this edge style.
        /// </summary>
        /// <value>Renderer of this edge style.</value>
        public virtual IEdgeStyleRenderer Renderer
        {
            get
            {
                // Subclasses may override Renderer; Clone still copies the private field.
                return renderer;
            }
        }
		
        /// <summary>
        /// Performs the install of this style for the provided <paramref name="edge"/>.
        /// </summary>
        /// <param name="context">Install context to install the edge into.</param>
        /// <param name="edge">Edge to install this style on.</param>
        public abstract void Install(ICanvasInstallContext context, IEdge edge);

        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        /// <returns>A copy of this IEdgeStyle.</returns>
        public virtual object Clone()
        {
            // MemberwiseClone is shallow: the clone shares the renderer and both arrow instances
            // with this style.
            return MemberwiseClone();
        }
        #endregion
    }
}
