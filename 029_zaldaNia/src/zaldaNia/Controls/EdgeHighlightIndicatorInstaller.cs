using System.Reflection;
using zxGs;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using zaldaNia.Graph;

namespace zaldaNia.Controls
{
  /// <summary>
  /// Highlights edges by drawing a pen along their path.
  /// </summary>
  [Obfuscation( StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false )]
  public class EdgeHighlightIndicatorInstaller : EdgeDecorationInstaller
  {
    /// <summary>
    /// The <see cref="ComponentResourceKey"/> that identifies the resource that will be used as the
    /// <see cref="Pen"/> to draw the edge.
    /// <para>
    /// Default value is a <see cref="Pen"/> instance with a light gray brush, a <see cref="Pen.Thickness"/>
    /// of <c>5.0</c>, a <see cref="Pen.DashStyle"/> for dots, and a <see cref="Pen.MiterLimit"/> of <c>1.6</c>.
    /// </para>
    /// </summary>
    [Fxfb]
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey PenKey = new ComponentResourceKey( typeof( EdgeHighlightIndicatorInstaller ), "PenKey" );

    /// <summary>
    /// The <see cref="ComponentResourceKey"/> that identifies the <see cref="Drawing"/> resource that will be used as
    /// the <see cref="Drawing"/> for the edge bends.
    /// <para>
    /// Default value is a <c>null</c> reference so there will be no visible bends.
    /// </para>
    /// </summary>
    [Fxfb]
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey BendTemplateKey = new ComponentResourceKey( typeof( EdgeHighlightIndicatorInstaller ), "BendTemplateKey" );

    /// <summary>
    /// Default pen to draw the indicator.
    /// </summary>
    private static readonly Pen defaultPen;

    /// <summary>
    /// Default drawing for bends.
    /// </summary>
    private static readonly Drawing defaultBendDrawing;

    /// <summary>
    /// Initializes the default pens.
    /// </summary>
    static EdgeHighlightIndicatorInstaller()
    {
      // The pen is frozen so that one shared default can be used across threads and is never
      // changed by callers.
      defaultPen = new Pen( Brushes.LightGray, 5.0 );
      defaultPen.MiterLimit = 1.6f;
      defaultPen.DashStyle = DashStyles.Dot;
      defaultPen.Freeze();

      // A null drawing means bends are not drawn unless a resource is supplied.
      defaultBendDrawing = null;
    }

    /// <summary>
    /// Returns the <see cref="PenKey"/> resource by default.
    /// </summary>
    protected override Pen q04R( CanvasControl canvas, txO9 edge )
    {
      // Falls back to the default when the resource is missing or is not a Pen.
      return canvas.zxIV( PenKey ) as Pen ?? defaultPen;
    }

    /// <summary>
    /// Returns the <see cref="BendTemplateKey"/> resource by default.
    /// </summary>
    protected override Drawing W04G( CanvasControl canvas, txO9 edge )
    {
      return canvas.zxIV( BendTemplateKey ) as Drawing ?? defaultBendDrawing;
    }
  }
}
