using System;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Markup;
using System.ComponentModel;
using zaldaNia.Geometry;

namespace zaldaNia.Graph.Styles
{
	/// <summary>
	/// Support class that allows using an <see cref="T:zaldaNia.Graph.Styles.INodeStyle" /> as visualization for <see cref="T:zaldaNia.Graph.Styles.IPortStyle" />.
	/// </summary>
	[ContentProperty("NodeStyle")]
	[Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
	public class NodeStylePortStyleAdapter : zxGs.uxZs, ICloneable
	{
		private zxGs.Fxkm wrappedNodeStyle;

		private readonly zxGs.V37N renderer;

		/// <summary>
		/// Default size of the rendered port is 5 by 5.
		/// </summary>
		private SizeD renderSize = new SizeD(5d, 5d);

		private PointD offset;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:zaldaNia.Graph.Styles.NodeStylePortStyleAdapter" /> class.
		/// </summary>
		/// <remarks>
		/// This constructor uses a black ellipse <see cref="T:zaldaNia.Graph.Styles.ShapeNodeStyle" />.
		/// </remarks>
		public NodeStylePortStyleAdapter() : this(new ShapeNodeStyle
         {
             Shape = ShapeNodeShape.Ellipse,
             Brush = Brushes.Black
         })
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:zaldaNia.Graph.Styles.NodeStylePortStyleAdapter" /> class.
		/// </summary>
		/// <param name="nodeStyle">The node style.</param>
		public NodeStylePortStyleAdapter([zxGs.Fxfb] zxGs.Fxkm nodeStyle)
		{
			// A node style is required; the setter below enforces the same rule.
			if (nodeStyle == null)
			{
				throw new ArgumentNullException("nodeStyle");
			}

			this.wrappedNodeStyle = nodeStyle;
            // Each adapter owns its own renderer instance, not a shared singleton.
            renderer = new zxGs.V37N();
		}

		public zxGs.hxhd Renderer
		{
			get
			{
				return this.renderer;
			}
		}

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[zxGs.Fxfb]
		public zxGs.Fxkm NodeStyle
		{
			get
			{
				return this.wrappedNodeStyle;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				this.wrappedNodeStyle = value;
			}
		}

		[DefaultValue(typeof(SizeD), "5,5")]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public SizeD RenderSize
		{
			get
			{
				return this.renderSize;
			}
			// Assignment of an equal size is skipped; there is no other effect.
			set
			{
				if (this.renderSize != value)
				{
					this.renderSize = value;
				}
			}
		}

		[DefaultValue(typeof(PointD), "0,0")]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public PointD Offset
		{
			get
			{
				return this.offset;
			}
			set
			{
				this.offset = value;
			}
		}

        /// <summary>
        /// Shallow copy: the clone shares the same renderer instance.
        /// </summary>
        public virtual object Clone()
        {
            return this.MemberwiseClone();
        }
	}
}
