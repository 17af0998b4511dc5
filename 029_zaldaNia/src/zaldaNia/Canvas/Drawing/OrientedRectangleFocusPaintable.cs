using System.Reflection;
using System.Windows;
using zaldaNia.Canvas.Geometry;
	

namespace zaldaNia.Canvas.Drawing
{
	  /// <summary>
	  /// Renders a focus indicator around an oriented rectangle.
	  /// </summary>
	  [Obfuscation(ApplyToMembers = false,
		               Exclude = true,
		               StripAfterObfuscation = false)]
	  public class OrientedRectangleFocusPaintable : OrientedRectangleSelectionPaintable
	  {
		    /// <summary>
		    /// Holds the key used for the default style of the <see cref="OrientedRectangleFocusPaintable"/>.
		    /// </summary>
		    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		    public static readonly ResourceKey TemplateKey =
			      new ComponentResourceKey(typeof (OrientedRectangleFocusPaintable), "TemplateKey");

		    /// <summary>
		    /// Initializes a new instance of the <see cref="OrientedRectangleFocusPaintable"/> class.
		    /// </summary>
		    /// <param name="bounds">The oriented rectangle to render the focus rectangle around.</param>
		    public OrientedRectangleFocusPaintable(IOrientedAnchor bounds) : base(bounds)
		    {
		    }

		    /// <summary>
		    /// Gets the resource key of the template that renders this focus indicator.
		    /// </summary>
		    protected override ResourceKey GetTemplateKey()
		    {
			      // The returned key is the static field, so every instance resolves the same
			      // themable template; replacing that resource restyles all focus outlines at
			      // once.
			      return TemplateKey;
		    }
	  }
}
