using System;
using System.ComponentModel;
using System.Windows.Markup;
using System.Reflection;
using zaldaNia.Controls;

namespace zaldaNia.Graph.Styles
{
	/// <summary>
	/// A decorator for <see cref="T:zaldaNia.Graph.Styles.IPortStyle" />s that show an indicator rendering for the port, e.g. for port selection.
	/// </summary>
	[ContentProperty("Wrapped")]
	[Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
	public class IndicatorPortStyleDecorator : zxGs.uxZs, ICloneable
	{
		/// <summary>
		/// Shallow copy: the wrapped style is shared.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		/// <summary>
		/// Set only through the constructor. Null means the port's own style is used, or a default
		/// adapter when that style is this decorator.
		/// </summary>
		[zxGs.CanBeNull]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[DefaultValue(null)]
		public zxGs.uxZs Wrapped
		{
			get
			{
				return this.wrapped;
			}
			private set
			{
				this.wrapped = value;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="T:zaldaNia.Controls.StyleDecorationZoomPolicy" />.
		/// </summary>
		/// <value>The default is <see cref="F:zaldaNia.Controls.StyleDecorationZoomPolicy.ViewCoordinates" />.</value>
		[zxGs.Fxfb]
		[DefaultValue(typeof(StyleDecorationZoomPolicy), "ViewCoordinates")]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public StyleDecorationZoomPolicy ZoomPolicy
		{
			get
			{
				return this.zoomPolicy;
			}
			set
			{
				this.zoomPolicy = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:zaldaNia.Graph.Styles.IndicatorPortStyleDecorator" /> class.
		/// </summary>
		/// <param name="wrapped">The port style that is used for the indicator rendering, or <c>null</c> to use the port's own style.</param>
		public IndicatorPortStyleDecorator([zxGs.CanBeNull] zxGs.uxZs wrapped = null)
		{
			this.Wrapped = wrapped;
			this.ZoomPolicy = StyleDecorationZoomPolicy.ViewCoordinates;
		}

		public zxGs.hxhd Renderer
		{
			get
			{
				return zxGs.IndicatorPortStyleRenderer.Instance;
			}
		}

		private zxGs.uxZs wrapped;

		private StyleDecorationZoomPolicy zoomPolicy;
	}
}
