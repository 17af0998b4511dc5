using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Media;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
    /// <summary>
    /// A <see cref="IPortStyle">port style</see> that
    /// adapts a given <see cref="INodeStyle"/> for rendering port locations.
    /// </summary>
    [ContentProperty("NodeStyle")]
    [ObfuscationAttribute(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
    public class NodeStylePortStyleAdapter : IPortStyle
    {
        private readonly NodeStylePortRenderer renderer;

        private INodeStyle nodeStyle;

        /// <summary>
        /// The default port marker is 5x5, matching the DefaultValue on RenderSize.
        /// </summary>
        private SizeD renderSize = new SizeD(5, 5);

        ///<summary>
        /// Creates a new instance of <see cref="zaldaNia.jalsaTro.UI.Drawing.NodeStylePortStyleAdapter"/> using an ellipse shape
        /// of black color as default.
        /// </summary>
        public NodeStylePortStyleAdapter()
            : this(new ShapeNodeStyle
                       {
                           Shape = ShapeNodeShape.Ellipse,
                           Brush = Brushes.Black
                       })
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="NodeStylePortStyleAdapter"/>.
        /// </summary>
        public NodeStylePortStyleAdapter([zaldaNia.Support.Annotations.NotNull]INodeStyle nodeStyle)
        {
            if (nodeStyle == null)
            {
                throw new ArgumentNullException("nodeStyle");
            }
            this.nodeStyle = nodeStyle;
            // Each adapter has its own renderer; that renderer reads the adapter's NodeStyle and
            // RenderSize when it is configured.
            renderer = new NodeStylePortRenderer();
        }

        ///<summary>
        /// Returns the renderer instance associated with this style.
        ///</summary>
        ///<seealso cref="AbstractStyleRenderer{S,T,U}.Install"/>
        public IPortStyleRenderer Renderer
        {
            get { return renderer; }
        }

        /// <summary>
        /// Gets or sets the <see cref="INodeStyle"/> instance to be used
        /// for rendering port locations.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        public INodeStyle NodeStyle
        {
            get { return nodeStyle; }
            set
            {
                if (value == null)
                {
                    // The style must never be null, because the renderer dereferences it without a
                    // check.
                    throw new ArgumentNullException();
                }
                nodeStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the size used to render the port location.
        /// </summary>
        /// 
        /// <remarks>The default is 5x5.</remarks>
        [DefaultValue(typeof(SizeD), "5,5")]
        [ObfuscationAttribute(StripAfterObfuscation = false, Exclude = true)]
        public zaldaNia.Canvas.Geometry.Structs.SizeD RenderSize
        {
            get { return renderSize; }
            // Only assignment happens here; no change notification is raised, so the new size
            // takes effect the next time the renderer is configured.
            set
            {
                if (renderSize != value)
                {
                    renderSize = value;
                }
            }
        }

        /// <summary>
        /// Installs the given port using the renderer of this style.
        /// </summary>
        [ObfuscationAttribute(StripAfterObfuscation = false, Exclude = true)]
        public virtual void Install(ICanvasInstallContext context, IPort item)
        {
            renderer.Install(context, item);
        }

        /// <summary>
        /// This implementation performs a memberwise clone of this instance.
        /// </summary>
        public object Clone()
        {
            // The copy keeps the same renderer field and NodeStyle instance as the original.
            return MemberwiseClone();
        }
    }
}
