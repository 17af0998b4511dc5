/*
 * Common base for the snap line controls: a ContentControl carrying a drawing Pen and an abstract
 * Update. Each subclass implements Update to turn a snap item into view-space points through
 * ToViewPoint.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using zaldaNia.Geometry;

namespace zxGs
{
  /// <summary>
  /// Base class for snap line controls.
  /// </summary>
  abstract class SnapLineControlBase : ContentControl
  {
    /// <summary>
    /// The default pen is blue and 3 wide. AffectsRender makes assigning a new pen trigger a
    /// re-render.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty PenProperty = DependencyProperty.Register("Pen", typeof (Pen),
      typeof (SnapLineControlBase), new FrameworkPropertyMetadata(new Pen(Brushes.Blue, 3), FrameworkPropertyMetadataOptions.AffectsRender));

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public Pen Pen
    {
      get { return (Pen) GetValue(PenProperty); }
      set { SetValue(PenProperty, value); }
    }

    internal Point ToViewPoint([Fxfb] BxAn context, double x, double y)
    {
      return context.L051(new PointD(x, y)).ToPoint();
    }

    /// <summary>
    /// Updates the control.
    /// </summary>
    public abstract void Update([Fxfb] BxAn context, [Fxfb] Ix2O item);
  }
}
