using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.GraphML;

namespace zaldaNia.Graph.Styles
{
    /// <summary>
    /// Simple style implementation for rendering a single image inside a node's layout.
    /// </summary>
    /// <remarks>
    /// This style uses an <see cref="System.Windows.Controls.Image"/> element as rendering primitive.
    /// </remarks>
    /// <seealso cref="INodeStyle"/>
    [ContentProperty("Image")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
    public class ImageNodeStyle : Styles.INodeStyle, ICloneable
    {
        /// <summary>
        /// One renderer per style instance; the default renderer stores the last node and style it
        /// was asked about, so sharing it across styles relies on each lookup resetting that state.
        /// </summary>
        private readonly ImageNodeStyleRenderer myRenderer;
        private ImageSource image;
        private Shape outlineShape;
        private bool keepAspectRatio;

        /// <summary>
        /// Creates a new instance of ImageNodeStyle.
        /// </summary>
        public ImageNodeStyle()
            : this(null, null)
        { }

        /// <summary>
        /// Creates a new instance of ImageNodeStyle with the given image and optional renderer.
        /// </summary>
        /// <param name="image">The image to paint.</param>
        /// <param name="renderer">The renderer that is registered with this style instance, or null to use the default renderer.</param>
        public ImageNodeStyle([CanBeNull] ImageSource image, [CanBeNull] ImageNodeStyleRenderer renderer = null)
        {
            // A null renderer falls back to a fresh ImageNodeStyleRenderer, so Renderer is never
            // null.
            this.myRenderer = renderer ?? new ImageNodeStyleRenderer();
            // Goes through the virtual Image setter, so a subclass override runs during
            // construction before its own fields are set.
            this.Image = image;
        }

        /// <summary>
        /// Gets the primary renderer registered with this style instance.
        /// </summary>
        public INodeStyleRenderer Renderer
        {
            get { return myRenderer; }
        }

        /// <summary>
        /// Gets or sets the <see cref="System.Windows.Media.ImageSource"/> to display inside the node bounds.
        /// </summary>
        /// <value>The image to display.</value>
        [CanBeNull]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public virtual ImageSource Image
        {
            get { return image; }
            set { this.image = value; }
        }

        /// <summary>
        /// Gets or sets a custom <see cref="Shape"/> to use as outline shape for the node.
        /// </summary>
        /// <value>
        /// A Shape instance that defines the outline of the node or null to derive
        /// the outline from the image shape.
        /// </value>
        /// <seealso cref="ImageNodeStyle.KeepAspectRatio"/>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(null)]
        [CanBeNull]
        public Shape OutlineShape
        {
            get { return outlineShape; }
            set { outlineShape = value; }
        }

        /// <summary>
        /// Gets or sets whether to keep the aspect ratio of the image.
        /// </summary>
        /// <remarks>
        /// This setting may affect the node's outline shape as well.
        /// </remarks>
        /// <value>
        /// true if the aspect ratio should be kept constant; false otherwise.
        /// </value>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(false)]
        public bool KeepAspectRatio
        {
            get { return keepAspectRatio; }
            set { keepAspectRatio = value; }
        }

        /// <summary>
        /// Method implementation of the <see cref="ICloneable"/> interface.
        /// </summary>
        public virtual object Clone()
        {
            // Shallow copy: the clone shares the renderer, the ImageSource and the OutlineShape
            // instance with the original.
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// A special version of the <see cref="ImageNodeStyle"/> that allows holding
    /// a reference to a <see cref="BitmapSource"/> upon serialization.
    /// </summary>
    [ContentProperty("BitmapSource")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class MemoryImageNodeStyle : Styles.INodeStyle, ICloneable
    {
        /// <summary>
        /// Every property except BitmapSource is stored on this inner style, and all rendering is
        /// done against it rather than against this wrapper.
        /// </summary>
        private ImageNodeStyle realStyle;
        private readonly INodeStyleRenderer renderer;
        private BitmapSource bitmapSource;

        /// <summary>
        /// Adapter that lets the ImageNodeStyleRenderer code, which only accepts ImageNodeStyle,
        /// draw a MemoryImageNodeStyle by passing it the wrapped inner style.
        /// </summary>
        private class MemoryImageNodeStyleRenderer : INodeStyleRenderer
        {
            // renderer for MemoryNodeStyles that contain BitmapSource instead of ImageSource
            // Store an ImageNodeStyleRenderer static instance.
            private static readonly ImageNodeStyleRenderer sharedRenderer = new ImageNodeStyleRenderer();
            public IVisualCreator GetVisualCreator(INode node, Styles.INodeStyle style)
            {
                // The shared renderer keeps the last node and style as state, so each call rebinds
                // it, and the returned object stays valid only until the next call on any memory
                // style.
                return sharedRenderer.GetVisualCreator(node, CheckAndUnwrapStyle(style));
            }

            public IBoundsProvider GetBoundsProvider(INode node, Styles.INodeStyle style)
            {
                return sharedRenderer.GetBoundsProvider(node, CheckAndUnwrapStyle(style));
            }

            public IHitTestable GetHitTestable(INode node, Styles.INodeStyle style)
            {
                return sharedRenderer.GetHitTestable(node, CheckAndUnwrapStyle(style));
            }

            public IMarqueeTestable GetMarqueeTestable(INode node, Styles.INodeStyle style)
            {
                return sharedRenderer.GetMarqueeTestable(node, CheckAndUnwrapStyle(style));
            }

            public IVisibilityTestable GetVisibilityTestable(INode node, Styles.INodeStyle style)
            {
                return sharedRenderer.GetVisibilityTestable(node, CheckAndUnwrapStyle(style));
            }

            public IContext GetContext(INode node, Styles.INodeStyle style)
            {
                return sharedRenderer.GetContext(node, CheckAndUnwrapStyle(style));
            }

            public IShapeGeometry GetShapeGeometry(INode node, Styles.INodeStyle style)
            {
                return sharedRenderer.GetShapeGeometry(node, CheckAndUnwrapStyle(style));
            }

            /// <summary>
            /// Only MemoryImageNodeStyle is accepted; any other style, including a plain
            /// ImageNodeStyle or null, throws instead of falling back to a void result.
            /// </summary>
            private Styles.INodeStyle CheckAndUnwrapStyle(Styles.INodeStyle style)
            {
                var realMemoryStyle = style as MemoryImageNodeStyle;
                if (realMemoryStyle != null)
                {
                    return realMemoryStyle.realStyle;
                }
                throw new ArgumentException("Style instance cannot be handled by this renderer.");
            }
        }

        /// <summary>
        /// Creates a new instance of MemoryImageNodeStyle.
        /// </summary>
        public MemoryImageNodeStyle()
            : this(null, null)
        { }

        /// <summary>
        /// Creates a new instance of MemoryImageNodeStyle with the given image.
        /// </summary>
        /// <param name="image">the image to display</param>
        /// <param name="renderer">The renderer that is registered with this style instance, or null to use the default renderer.</param>
        public MemoryImageNodeStyle([CanBeNull] BitmapSource image, [CanBeNull] INodeStyleRenderer renderer = null)
        {
            // A custom renderer here gets the MemoryImageNodeStyle itself, not the inner
            // ImageNodeStyle.
            this.renderer = renderer ?? new MemoryImageNodeStyleRenderer();
            // use an ImageNodeStyle instance as delegate and assign the bitmap source to it
            this.realStyle = new ImageNodeStyle(image, null);
            // Kept separately so the getter returns the BitmapSource type; the inner style only
            // sees it as an ImageSource.
            this.bitmapSource = image;
        }

        /// <summary>
        /// Gets the primary renderer registered with this style instance.
        /// </summary>
        public INodeStyleRenderer Renderer
        {
            get { return renderer; }
        }

        /// <summary>
        /// Gets or sets a custom <see cref="Shape"/> to use as outline shape for the node.
        /// </summary>
        /// <value>
        /// A Shape instance that defines the outline of the node or null to derive
        /// the outline from the image shape.
        /// </value>
        /// <seealso cref="MemoryImageNodeStyle.KeepAspectRatio"/>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(null)]
        [CanBeNull]
        public Shape OutlineShape
        {
            get { return realStyle.OutlineShape; }
            set { realStyle.OutlineShape = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="System.Windows.Media.Imaging.BitmapSource"/> to display inside the node bounds.
        /// </summary>
        /// <remarks>
        /// This delegates to <see cref="ImageNodeStyle.Image"/> and it provides the <see cref="BitmapSource"/>.
        /// </remarks>
        /// <value>The image to display.</value>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphML(WriteAsAttribute = XamlAttributeWritePolicy.Never)]
        [CanBeNull]
        [MarkupExtensionConverter(typeof(MemoryImageExtensionConverter))]
        public virtual BitmapSource BitmapSource
        {
            get { return bitmapSource; }
            set
            {
                bitmapSource = value;
                // Both fields must change together, otherwise the serialized bitmap and the drawn
                // image would differ.
                realStyle.Image = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to keep the aspect ratio of the image.
        /// </summary>
        /// <remarks>
        /// This setting may affect the node's outline shape as well.
        /// </remarks>
        /// <value>
        /// true if the aspect ratio should be kept constant; false otherwise.
        /// </value>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(false)]
        public bool KeepAspectRatio
        {
            get { return realStyle.KeepAspectRatio; }
            set { realStyle.KeepAspectRatio = value; }
        }

        /// <summary>
        /// Method implementation of the <see cref="ICloneable"/> interface.
        /// </summary>
        public virtual object Clone()
        {
            // Shallow copy with its own copy of realStyle, so setting OutlineShape, KeepAspectRatio
            // or BitmapSource on a clone does not change what the original draws.
            var clone = (MemoryImageNodeStyle) MemberwiseClone();
            clone.realStyle = (ImageNodeStyle) realStyle.Clone();
            return clone;
        }
    }

    /// <summary>
    /// A stripe style renderer that does no painting.
    /// </summary>
    [GraphML(XmlNamespace = "http://www.zaldania.com/xml/jalsatro-common/3.0")]
    [SingletonSerialization]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public sealed class VoidStripeStyleRenderer : IStripeStyleRenderer
    {
        /// <summary>
        /// Gets the singleton instance of this style renderer.
        /// </summary>
        [GraphML(Name = "Instance")]
        [NotNull]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly IStripeStyleRenderer Instance = new VoidStripeStyleRenderer();

        /// <summary>
        /// Private so that Instance stays the only instance, which singleton serialization writes
        /// out by reference.
        /// </summary>
        private VoidStripeStyleRenderer()
        { }

        ///<inheritdoc/>
        /// <seealso cref="VoidVisual"/>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public IVisualCreator GetVisualCreator(IStripe stripe, IStripeStyle style)
        {
            return VoidVisual.Instance;
        }

        ///<inheritdoc/>
        ///<seealso cref="VoidContext"/>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public IContext GetContext(IStripe stripe, IStripeStyle style)
        {
            return VoidContext.Instance;
        }
    }
}
