#nullable enable

using System.Reflection;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Graph.Styles;
using zxGs;

namespace zaldaNia.Controls
{
  /// <summary>
  /// A selection indicator for edges.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class EdgeSelectionIndicatorInstaller : EdgeDecorationInstaller
  {

    private static readonly Pen DEFAULT_SELECTION_PEN;
    private static readonly Drawing? DEFAULT_BEND_DRAWING;

    /// <summary>
    /// Resource key for the <see cref="Pen"/> the indicator uses for the selection.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Fxfb]
    public static readonly ResourceKey PenKey;

    /// <summary>
    /// Resource key for the <see cref="Drawing"/> the indicator uses for the bends.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Fxfb]
    public static readonly ResourceKey BendTemplateKey;

    static EdgeSelectionIndicatorInstaller() {
      PenKey = new ComponentResourceKey(typeof(EdgeSelectionIndicatorInstaller), "Pen");
      BendTemplateKey = new ComponentResourceKey(typeof(EdgeSelectionIndicatorInstaller), "BendTemplateKey");

      // The default pen is frozen so that one instance can be shared by every control and thread.
      DEFAULT_SELECTION_PEN = new Pen(Brushes.LightGray, 3);
      DEFAULT_SELECTION_PEN.MiterLimit = 1.6f;
      DEFAULT_SELECTION_PEN.Freeze();
      // Stays null when the resource is missing or is not a Drawing.
      DEFAULT_BEND_DRAWING = Y35W.a()["DefaultBendDrawing"] as Drawing;
    }

    /// <summary>
    /// Looks up the pen to use from the specified context.
    /// </summary>
    protected override Pen q04R(CanvasControl control, txO9 edge) {
      // A Pen resource on the control wins; anything else falls back to the default pen.
      return (control.zxIV(PenKey) as Pen) ?? DEFAULT_SELECTION_PEN;
    }

    /// <summary>
    /// Looks up the bend drawing to use from the specified context.
    /// </summary>
    protected override Drawing W04G(CanvasControl control, txO9 edge) {
      // The control's Drawing resource wins. When neither it nor the default drawing exists, null
      // is returned.
      return (control.zxIV(BendTemplateKey) as Drawing) ?? DEFAULT_BEND_DRAWING!;
    }
  }
}
