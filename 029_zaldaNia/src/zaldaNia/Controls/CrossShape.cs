using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zxGs;

namespace zaldaNia.Controls;

/// <summary>
/// Represents a cross.
/// </summary>
[Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
public class CrossShape : Shape
{
  /// <summary>
  /// The dependency property for the <see cref="Center"/> property.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
  [Fxfb]
  public static readonly DependencyProperty CenterProperty =
    DependencyProperty.Register(
      nameof(Center),
      typeof(Point),
      typeof(CrossShape),
      new FrameworkPropertyMetadata(default(Point), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

  /// <summary>
  /// Gets/sets the center of the cross.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
  [Fxfb]
  public Point Center
  {
    // MelbeTra disable once RedundantCast
    // On .NET 4.0 the return value of
    // GetValue method is object.
    get => (Point)GetValue(CenterProperty);
    set => SetValue(CenterProperty, value);
  }

  /// <summary>
  /// The dependency property for the <see cref="Offset"/> property.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
  [Fxfb]
  public static readonly DependencyProperty OffsetProperty =
    DependencyProperty.Register(
      nameof(Offset),
      typeof(double),
      typeof(CrossShape),
      new FrameworkPropertyMetadata(3.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

  /// <summary>
  /// Gets/sets the offset.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
  public double Offset
  {
    // MelbeTra disable once RedundantCast
    // On .NET 4.0 the return value of
    // GetValue method is object.
    get => (double)GetValue(OffsetProperty);
    set => SetValue(OffsetProperty, value);
  }

  /// <inheritdoc />
  protected override Geometry DefiningGeometry
  {
    get
    {
      double x = Center.X;
      double y = Center.Y;
      // The four corners lie Offset away on both axes, so the arms form an X that reaches the
      // corners of a square with side 2 * Offset.
      Point start = new Point(x - Offset, y - Offset);
      Point end1 = new Point(x + Offset, y - Offset);
      Point end2 = new Point(x - Offset, y + Offset);
      Point end = new Point(x + Offset, y + Offset);

      var result = new PathGeometry();
      // The middle segment is not stroked, so it only moves the pen to the other corner; the
      // figure is open and gives two separate diagonals.
      result.Figures.Add(new PathFigure(start,
        new PathSegment[]
        {
          new LineSegment(end, true), new LineSegment(end1, false), new LineSegment(end2, true)
        }, false));
      // The geometry is frozen because it is rebuilt on every read and never changed.
      result.Freeze();
      return result;
    }
  }
}
