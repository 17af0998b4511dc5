using System.Reflection;
using System.Windows;
using zaldaNia.Canvas.Geometry;


namespace zaldaNia.Canvas.Drawing
{
	  /// <summary>
	  /// Renders a highlight indicator around an oriented rectangle.
	  /// </summary>
	  [Obfuscation(ApplyToMembers = false,
		               Exclude = true,
		               StripAfterObfuscation = false)]
	  public class OrientedRectangleHighlightPaintable : OrientedRectangleSelectionPaintable
	  {
		    /// <summary>
		    /// Holds the key used for the default style of the <see cref="OrientedRectangleHighlightPaintable"/>.
		    /// </summary>
		    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		    public static readonly ResourceKey TemplateKey =
			      new ComponentResourceKey(typeof (OrientedRectangleHighlightPaintable),
			                               "TemplateKey");

		    /// <summary>
		    /// Initializes a new instance of the <see cref="OrientedRectangleHighlightPaintable"/> class.
		    /// </summary>
		    /// <param name="bounds">The oriented rectangle to render the highlight rectangle around.</param>
		    public OrientedRectangleHighlightPaintable(IOrientedAnchor bounds) : base(bounds)
		    {
		    }

		    /// <summary>
		    /// Gets the resource key of the template that renders this highlight indicator.
		    /// </summary>
		    protected override ResourceKey GetTemplateKey()
		    {
			      // Each subclass must return its own key: without this override the highlight
			      // would resolve the base selection template and look like a selection.
			      return TemplateKey;
		    }
	  }
}
