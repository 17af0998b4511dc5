/*
 * Node style that stores the bevel look's settings: color, inset, corner radius and a highlight
 * flag. It hands installation of the node's visual to a BevelNodeStyleRenderer. Clone makes a
 * shallow copy, so a clone shares the original's renderer instance.
 */
using System.Windows;
using System.Windows.Media;
using System.Reflection;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Extensions;
using zaldaNia.Support.Windows;
using zaldaNia.jalsaTro.UI;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
    public class BevelNodeStyle : IGlowNodeStyle
    {
        /// <summary>
        /// Every constructor sets this, and it is never reassigned afterwards, so Renderer is never
        /// replaced.
        /// </summary>
        private readonly BevelNodeStyleRenderer renderer;
        private bool isHighlighted;
        private double inset = 3.0;
        private Color color = Colors.Black;
        private double radius = 10.0;

        public BevelNodeStyle() : this(new BevelNodeStyleRenderer(), Colors.Black)
        {
        }

        public BevelNodeStyle(BevelNodeStyleRenderer renderer) : this(renderer, Colors.Black)
        {
            this.renderer = renderer;
        }

        public BevelNodeStyle(Color color) : this(new BevelNodeStyleRenderer(), color)
        {
        }

        public BevelNodeStyle(BevelNodeStyleRenderer renderer, Color color)
        {
            this.renderer = renderer;
            this.color = color;
        }

        public double Inset
        {
            get { return inset; }
            set { inset = value; }
        }

        public double Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        /// <summary>
        /// Tells designers and serializers that black is the default, matching the field
        /// initializer.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(Color), "Black")]
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public INodeStyleRenderer Renderer
        {
            get { return renderer; }
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool IsHighlighted
        {
            get { return isHighlighted; }
            set { isHighlighted = value; }
        }

        /// <summary>
        /// Virtual, so subclasses can extend installation. The base version only delegates to the
        /// renderer.
        /// </summary>
        public virtual void Install(ICanvasInstallContext context, INode item)
        {
            renderer.Install(context, item);
        }

        public object Clone()
        {
            // The value fields are copied, while the renderer reference is shared with the
            // original.
            return MemberwiseClone();
        }
    }
}
