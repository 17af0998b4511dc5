using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using zaldaNia.Canvas.Geometry;

namespace zaldaNia.Canvas.Drawing
{
	/// <summary>
	/// A <see cref="RectangularSelectionPaintable"/> template customized for indicating a "highlight".
	/// </summary>
	[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Implements many interfaces for resource dictionary and bounds provider support")]
	public class RectangularHighlightPaintable
		: RectangularSelectionPaintable
	{
		/// <summary>
		/// The key referencing the template of this visualization.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly ResourceKey TemplateKey =
			new ComponentResourceKey(typeof(RectangularHighlightPaintable), "TemplateKey");

		/// <summary>
		/// Initializes a new <see cref="RectangularHighlightPaintable"/> that lies
		/// in the given bounds.
		/// </summary>
		/// <param name="bounds">The rectangle.</param>
		public RectangularHighlightPaintable(IRectangle bounds)
			: base(bounds)
		{
		}

		/// <summary>
		/// Returns <see cref="TemplateKey"/>.
		/// </summary>
		/// <returns>The style key.</returns>
		protected override ResourceKey GetTemplateKey()
		{
			// Template lookup goes through this key, so a highlight frame is styled separately
			// from a plain selection frame.
			return TemplateKey;
		}
	}
}
