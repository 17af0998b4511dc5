#pragma warning disable
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Media;
using zaldaNia.Annotations;



namespace zaldaNia.Graph.Styles
{
	/// <summary>
	/// BevelNodeStyle stores bevel inset, radius, color and shadow flag in plain fields. Setting a
	/// property raises no change notification.
	/// </summary>
	[Obsolete("Use ShapeNodeStyle, RectangleNodeStyle, ArrowNodeStyle, or implement this as a custom style instead. If you really need to use this style, please contact us.")]
	[Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
	public class BevelNodeStyle : INodeStyle, ICloneable
	{
		/// <summary>
		/// The default constructor creates a new renderer, so each style built this way has its own
		/// renderer instance.
		/// </summary>
		public BevelNodeStyle() : this(new BevelNodeStyleRenderer())
		{
		}

		private readonly BevelNodeStyleRenderer renderer;
		/// <summary>
		/// Inset and Radius have no DefaultValue attribute, so their defaults of 3 and 10 are
		/// defined only here.
		/// </summary>
		private double inset = 3;
		private Color color = Colors.Black;
		/// <summary>
		/// The shadow is off by default, which matches the DefaultValue(false) attribute on
		/// DrawShadow.
		/// </summary>
		private bool drawShadow;
		private double radius = 10;

		/// <param name="renderer">The <see cref="BevelNodeStyleRenderer"/> for this style.</param>
		public BevelNodeStyle([NotNull] BevelNodeStyleRenderer renderer)
		{
			// The renderer is stored exactly as given, and Renderer returns it unchanged.
			this.renderer = renderer;
		}

		/// <summary>
		/// Gets or sets the bevel's size.
		/// </summary>
		/// <remarks>
		/// It defines the distance between the shape's outline and the bevel's ridge.
		/// </remarks>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public double Inset
		{
			get { return inset; }
			set { inset = value; }
		}

		/// <summary>
		/// Gets or sets the bevel's corner radius.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public double Radius
		{
			get { return radius; }
			set { radius = value; }
		}

		/// <summary>
		/// Gets or sets the color of the bevel's edges.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[DefaultValue(typeof(Color), "Black")]
		public Color Color
		{
			get { return color; }
			set { color = value; }
		}

		/// <summary>
		/// Gets the renderer instance used with this style.
		/// </summary>
		public INodeStyleRenderer Renderer
		{
			get { return renderer; }
		}

		/// <summary>
		/// Gets or sets whether to draw a shadow below the outline shape.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[DefaultValue(false)]
		public bool DrawShadow
		{
			get { return drawShadow; }
			set { drawShadow = value; }
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>
		/// A clone of this instance.
		/// </returns>
		public virtual object Clone()
		{
			// This is a shallow copy, so the clone shares this style's renderer instance.
			return MemberwiseClone();
		}
	}
}
