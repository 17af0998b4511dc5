using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.Graph.LabelModels;
using zxGs;

namespace zaldaNia.Graph.Styles
{
	/// <summary>
	/// A node style decorator that may display a button for expanding and collapsing the node it is assigned to.
	/// </summary>
	[ContentProperty("Wrapped")]
	[Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
	public class CollapsibleNodeStyleDecorator : Fxkm, ICloneable
	{
		private readonly CollapsibleNodeStyleDecoratorRenderer renderer;
		private Fxkm wrapped;
		private System.Windows.Style buttonStyle;
		/// <summary>
		/// Gets or sets the style of the button that expands and collapses the node this style is used for.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[DefaultValue(null)]
		[CanBeNull]
		public System.Windows.Style ButtonStyle
		{
			get
			{
				return this.buttonStyle;
			}
			set
			{
				this.buttonStyle = value;
			}
		}

		private Tx8L buttonPlacement = InteriorLabelModel.NorthWest;
		/// <summary>
		/// Gets or sets the placement of the button.
		/// </summary>
		/// <exception cref="T:System.ArgumentNullException">If the value is set to <c>null</c>.</exception>
		[Fxfb]
		[DefaultValue(typeof(BxKW), "zaldaNia.Graph.LabelModels.InteriorLabelModel.NorthWest")]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public Tx8L ButtonPlacement
		{
			get
			{
				return this.buttonPlacement;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				this.buttonPlacement = value;
			}
		}

		private zaldaNia.Geometry.InsetsD insets = new zaldaNia.Geometry.InsetsD(5.0, 16.0, 5.0, 5.0);
		/// <summary>
		/// Gets or sets the insets.
		/// </summary>
		/// <value>The default value is <c>new InsetsD(5, 16, 5, 5)</c>.</value>
		[DefaultValue(typeof(InsetsD), "5, 16, 5, 5")]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public InsetsD Insets
		{
			get
			{
				return this.insets;
			}
			set
			{
				this.insets = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:zaldaNia.Graph.Styles.CollapsibleNodeStyleDecorator" /> class
		/// that wraps a new <see cref="T:zaldaNia.Graph.Styles.ShapeNodeStyle" />.
		/// </summary>
		public CollapsibleNodeStyleDecorator() : this(new ShapeNodeStyle(), null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:zaldaNia.Graph.Styles.CollapsibleNodeStyleDecorator" /> class.
		/// </summary>
		/// <param name="wrapped">The style to wrap.</param>
		/// <param name="renderer">The renderer to use.</param>
		public CollapsibleNodeStyleDecorator([Fxfb] Fxkm wrapped, [CanBeNull] CollapsibleNodeStyleDecoratorRenderer renderer = null)
		{
			if (wrapped == null)
			{
				throw new ArgumentNullException("wrapped");
			}
			this.Wrapped = wrapped;
			this.renderer = (renderer ?? new CollapsibleNodeStyleDecoratorRenderer());
		}

		/// <summary>
		/// Shallow copy: the clone shares the wrapped style, the renderer and the button style with
		/// the original.
		/// </summary>
		public virtual object Clone()
		{
			return base.MemberwiseClone();
		}

		public Nxna Renderer
		{
			get
			{
				return this.renderer;
			}
		}

		/// <summary>
		/// Gets or sets the wrapped style instance.
		/// </summary>
		/// <value>The default value, set in the constructor and never <c>null</c>, is a new instance of <see cref="T:zaldaNia.Graph.Styles.ShapeNodeStyle" />.</value>
		/// <exception cref="T:System.ArgumentNullException">If the value is set to <c>null</c>.</exception>
		[Fxfb]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public Fxkm Wrapped
		{
			get
			{
				return this.wrapped;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.wrapped = value;
			}
		}
	}
}
