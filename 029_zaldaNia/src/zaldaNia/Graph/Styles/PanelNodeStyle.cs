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
	/// PanelNodeStyle keeps its border color, label inset color and insets in plain fields. Setting
	/// a property raises no change notification.
	/// </summary>
	[Obsolete("Use GroupNodeStyle, or implement this as a custom style instead. If you really need to use this style, please contact us.")]
	[Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
	public class PanelNodeStyle : INodeStyle, ICloneable
	{
		/// <summary>
		/// The default constructor creates a new renderer, so each style built this way has its own
		/// renderer instance.
		/// </summary>
		public PanelNodeStyle() : this(new PanelNodeStyleRenderer())
		{
		}

		private readonly PanelNodeStyleRenderer renderer;
		private Color color = Colors.Black;
		private Color labelInsetsColor = Colors.LightGray;
		/// <summary>
		/// Five units on every side. This must match the DefaultValue attribute on Insets, or
		/// designers and serializers will treat the real default as a changed value.
		/// </summary>
		private InsetsD insets = new InsetsD(5, 5, 5, 5);

		/// <param name="renderer">The <see cref="PanelNodeStyleRenderer"/> for this style.</param>
		public PanelNodeStyle([NotNull] PanelNodeStyleRenderer renderer)
		{
			// A renderer is required because Renderer returns this field without checking it.
			if (renderer == null)
			{
				throw new System.ArgumentNullException("renderer");
			} 
			this.renderer = renderer;
		}

		/// <summary>
		/// Gets or sets the color of the panel's border.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false), DefaultValue(typeof(Color), "Black")]
		public Color Color
		{
			get { return color; }
			set { color = value; }
		}

		/// <summary>
		/// Gets or sets the color of the panel's label insets.
		/// </summary>
		[DefaultValue(typeof(Color), "LightGray"), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public Color LabelInsetsColor
		{
			get { return labelInsetsColor; }
			set { labelInsetsColor = value; }
		}

		/// <summary>
		/// Gets or sets the insets between the nodes contained within the panel and between
		/// the nodes and the edges of the panel.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false), DefaultValue(typeof(InsetsD), "5, 5, 5, 5")]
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
			// This is a shallow copy, so the clone shares this style's renderer instance.
			return MemberwiseClone();
		}
	}
}
