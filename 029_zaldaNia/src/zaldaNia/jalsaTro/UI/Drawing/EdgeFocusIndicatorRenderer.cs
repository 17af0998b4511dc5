using System.Reflection;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Rendering constructs for edge focus visualization.
  /// <para>
  /// This implementation visualizes the bends of the edge and the path that they describe.
  /// </para>
  /// </summary>
  /// <remarks>
  /// You may subclass this class in order to further customize the visual appearance.
  /// </remarks>
  [ObfuscationAttribute(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
  public class EdgeFocusIndicatorRenderer : EdgeSelectionRenderer 
  {
    /// <summary>
    /// These statics hide the base class fields, so the focus renderer has its own defaults and
    /// resource keys.
    /// </summary>
    private static readonly Pen PEN;
    private static readonly System.Windows.Media.Drawing BEND_TEMPLATE_DRAWING;

    /// <summary>
    /// The key to use to override the <see cref="Pen"/> used for rendering the edge or 
    /// focus indicator in the <see cref="CanvasControl"/>'s <see cref="CanvasControl.Resources"/>.
    /// </summary>
    [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ResourceKey PenKey;

    /// <summary>
    /// The key to use to override the <see cref="System.Windows.Media.Drawing"/> for bend indicators
    /// in the <see cref="CanvasControl"/>'s <see cref="CanvasControl.Resources"/>.
    /// </summary>
    [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ResourceKey BendTemplateKey;

    static EdgeFocusIndicatorRenderer()
    {
      // Typed to this class, so a resource keyed for the selection renderer does not affect the
      // focus indicator.
      PenKey = new ComponentResourceKey(typeof(EdgeFocusIndicatorRenderer), "PenKey");
      BendTemplateKey = new ComponentResourceKey(typeof(EdgeFocusIndicatorRenderer), "BendTemplateKey");

      // The shared black pen is cloned before it is edited, because a frozen pen cannot be
      // modified.
      PEN = zaldaNia.Canvas.Drawing.Pens.Black.Clone();
      PEN.MiterLimit = 1.6f;
      PEN.DashStyle = DashStyles.Dash;
      PEN.Freeze();
      // No default bend markers for focus, so only the dashed path is shown unless a resource
      // supplies a drawing.
      BEND_TEMPLATE_DRAWING = null;
    }

    /// <summary>
    /// Provides the pen to use for rendering the selection indicator at the supplied edge.
    /// </summary>
    protected override Pen GetPen(ICanvasInstallContext context, IEdge edge)
    {
      // Overrides the base method so that this class's PenKey and PEN are used instead of the
      // hidden base fields.
      return context.Canvas.TryGetResource(PenKey) as Pen ?? PEN;
    }

    /// <summary>
    /// Provides the drawing to be rendered for each edge bend.
    /// </summary>
    protected override System.Windows.Media.Drawing GetBendDrawing(ICanvasInstallContext context, IEdge edge)
    {
      return context.Canvas.TryGetResource(BendTemplateKey) as System.Windows.Media.Drawing ?? BEND_TEMPLATE_DRAWING;
    }
  }
}
