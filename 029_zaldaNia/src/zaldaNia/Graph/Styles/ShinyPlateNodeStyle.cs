#pragma warning disable
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Media;
using zaldaNia.Annotations;
using zaldaNia.Geometry;



namespace zaldaNia.Graph.Styles
{
	/// <summary>
	/// ShinyPlateNodeStyle stores fill, outline, corner radius, shadow flag and label insets in
	/// plain fields. Setting a property raises no change notification.
	/// </summary>
	[Obsolete("Use ShapeNodeStyle, RectangleNodeStyle, ArrowNodeStyle, or implement this as a custom style instead. If you really need to use this style, please contact us.")]
	[Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
	public class ShinyPlateNodeStyle : INodeStyle, ICloneable
	{
		/// <summary>
		/// The default constructor creates a new renderer, so each style built this way has its own
		/// renderer instance.
		/// </summary>
		public ShinyPlateNodeStyle() : this(new ShinyPlateNodeStyleRenderer())
		{
		}

		/// <summary>
		/// The fill starts as black. Brush has no DefaultValue attribute, so serializers always
		/// treat it as set.
		/// </summary>
		private Brush brush = Brushes.Black;
		/// <summary>
		/// The pen starts as null, which matches the DefaultValue(null) attribute on Pen.
		/// </summary>
		private Pen pen;
		private double radius = 5;
		/// <summary>
		/// Equal insets of 5 on every side. This must match the "5,5,5,5" DefaultValue on Insets.
		/// </summary>
		private InsetsD insets = new InsetsD(5);
		private bool drawShadow = true;
		private readonly ShinyPlateNodeStyleRenderer renderer;

		/// <param name="renderer">The <see cref="ShinyPlateNodeStyleRenderer"/> for this style.</param>
		public ShinyPlateNodeStyle([zaldaNia.Annotations.NotNull] ShinyPlateNodeStyleRenderer renderer)
		{
			// A renderer is required because Renderer returns this field without checking it.
			if (renderer == null)
			{
				throw new System.ArgumentNullException("renderer", "renderer cannot be null!");
			} 
			this.renderer = renderer;
		}

		/// <summary>
		/// Gets or sets the brush used to fill this style.
		/// </summary>
		[CanBeNull]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public Brush Brush
		{
			get
			{
				return brush;
			}
			set
			{
				brush = value;
			}
		}

		/// <summary>
		/// Gets or sets the pen used to draw the outline of this style.
		/// </summary>
		[CanBeNull]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[DefaultValue(null)]
		public Pen Pen
		{
			get
			{
				return pen;
			}
			set
			{
				pen = value;
			}
		}

		/// <summary>
		/// Gets or sets the corner radius.
		/// </summary>
		[DefaultValue(5.0)]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public double Radius
		{
			get { return radius; }
			set { radius = value; }
		}

		/// <summary>
		/// Gets or sets whether this style should draw a shadow.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[DefaultValue(true)]
		public bool DrawShadow
		{
			get { return drawShadow; }
			set { drawShadow = value; }
		}

		/// <summary>
		/// Gets or sets the insets used to determine where the label will be placed.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false), DefaultValue(typeof(InsetsD), "5,5,5,5")]
		public InsetsD Insets
		{
			get { return insets; }
			set { insets = value; }
		}

		/// <summary>
		/// Gets the renderer instance used with this style.
		/// </summary>
		public INodeStyleRenderer Renderer
		{
			get { return renderer; }
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>
		/// A clone of this instance.
		/// </returns>
		public virtual object Clone()
		{
			// This is a shallow copy. The clone shares the renderer and the same Brush and Pen
			// objects, so changing one of those objects in place affects both styles.
			return MemberwiseClone();
		}
	}
}
