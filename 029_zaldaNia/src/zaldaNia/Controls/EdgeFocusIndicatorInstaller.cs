/*
 * Supplies the pen and bend drawing used to decorate a focused edge. Each getter asks the canvas
 * to resolve its public resource key and falls back to a default built once in the static
 * constructor: a frozen dashed black pen, and a null drawing.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace zaldaNia.Controls {
  
  /// <summary>
  /// Installs the focus indicator on edges, using the pen and bend drawing found in the canvas resources.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)] // disable obfuscation
  public class EdgeFocusIndicatorInstaller : EdgeDecorationInstaller
  {
    private static readonly Pen dashedPen;
    private static readonly Drawing bendDrawing;

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]  // disable obfuscation
    [zxGs.Fxfb]
    public static readonly ResourceKey PenKey = new ComponentResourceKey(typeof (EdgeFocusIndicatorInstaller), "PenKey");
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)] // disable obfuscation
    [zxGs.Fxfb]
    public static readonly ResourceKey BendTemplateKey = new ComponentResourceKey(typeof(EdgeFocusIndicatorInstaller), "BendTemplateKey");

    static EdgeFocusIndicatorInstaller()
    {
      dashedPen = Pens.Black.Clone();
      dashedPen.MiterLimit = 1.6f;
      dashedPen.DashStyle = DashStyles.Dash;
      // Freezing makes the shared static pen immutable, so the same instance can be returned to
      // every caller.
      dashedPen.Freeze();
      
      // There is no built-in bend drawing, so W04G yields null unless the canvas resolves a
      // Drawing for BendTemplateKey.
      bendDrawing = null;
    }

    protected override Pen q04R(CanvasControl canvas, zxGs.txO9 edge)
    {
      // The as cast turns a missing or non-Pen resource into null, which selects the dashed
      // default.
      return (canvas.zxIV(PenKey) as Pen) ?? dashedPen;
    }

    protected override Drawing W04G(CanvasControl canvas, zxGs.txO9 edge)
    {
      return (canvas.zxIV(BendTemplateKey) as Drawing) ?? bendDrawing;
    }
  }
}
