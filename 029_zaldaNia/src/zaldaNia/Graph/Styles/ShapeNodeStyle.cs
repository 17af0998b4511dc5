using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Core;

namespace zaldaNia.Graph.Styles
{
    /// <summary>
    /// A simple style that renders a node as a shape with a border pen and a fill brush.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class ShapeNodeStyle : NodeStyleBase, ICloneable
    {
        /// <summary>
        /// No initializer, so the shape starts at the first value of the enum, which the default
        /// value attribute declares as Rectangle.
        /// </summary>
        private ShapeNodeShape shape;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeNodeStyle"/> class.
        /// </summary>
        public ShapeNodeStyle() : this(new ShapeNodeStyleRenderer()) { }

        private Pen pen = Pens.Black;
        private Brush brush = Brushes.White;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeNodeStyle"/> class with the specified renderer.
        /// </summary>
        /// <remarks>
        /// Note that this renderer must not be shared with different styles.
        /// </remarks>
        public ShapeNodeStyle([NotNull] ShapeNodeStyleRenderer renderer)
        {
            // The renderer is stored per style and must not be shared, so a missing one fails here
            // rather than at first paint.
            if (renderer == null)
            {
                throw new ArgumentNullException("renderer");
            }
            this.renderer = renderer;
        }

        /// <summary>
        /// Gets or sets the pen used to draw the border of the node.
        /// </summary>
        /// <value>The pen.</value>
        /// <seealso cref="Brush"/>
        [SharableObject]
        [DefaultValue(typeof(StaticMemberReference), "System.Drawing.Pens.Black")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public Pen Pen
        {
            get { return pen; }
            // Pens and brushes are not checked for null; the renderer receives whatever is set
            // here.
            set { pen = value; }
        }

        /// <summary>
        /// Gets or sets the brush used to fill the interior of the node.
        /// </summary>
        /// <value>The brush.</value>
        /// <seealso cref="Pen"/>
        [SharableObject]
        [DefaultValue(typeof(StaticMemberReference), "System.Drawing.Brushes.White")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public Brush Brush
        {
            get { return brush; }
            set { brush = value; }
        }

        /// <summary>
        /// Gets or sets the shape of this <see cref="ShapeNodeStyle"/>.
        /// </summary>
        /// <value>The shape.</value>
        [DefaultValue(typeof(ShapeNodeShape), "Rectangle")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public ShapeNodeShape Shape
        {
            get { return shape; }
            set { shape = value; }
        }

        /// <summary>
        /// Gets or sets whether this style keeps its preferred aspect ratio upon resizing of the node owner.
        /// </summary>
        [DefaultValue(false)]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual bool KeepIntrinsicAspectRatio
        {
            get { return keepIntrinsicAspectRatio; }
            set { keepIntrinsicAspectRatio = value; }
        }

        private bool keepIntrinsicAspectRatio;

        /// <summary>
        /// Gets the renderer that implements the painting for this node style.
        /// </summary>
        public INodeStyleRenderer Renderer
        {
            get { return renderer; }
        }

        #region ICloneable Members

        ///<summary>
        ///Creates a new object that is a copy of the current instance.
        ///</summary>
        ///<returns>
        ///A new object that is a copy of this instance.
        ///</returns>
        public virtual object Clone()
        {
            // A shallow copy: the clone shares the renderer, pen and brush with this style,
            // although the renderer must not be shared between styles.
            return MemberwiseClone();
        }

        #endregion

        readonly ShapeNodeStyleRenderer renderer;
    }
}
