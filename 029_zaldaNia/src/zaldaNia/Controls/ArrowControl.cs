using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using zxGs;

namespace zaldaNia.Controls;

/// <summary>
/// Represents a control displaying a arrow head pointing in any direction.
/// The direction depends on the width and height of the control.
/// </summary>
/// <remarks>
/// The width and height should be explicitly set. Otherwise, a default value is taken.
/// </remarks>
[Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
public class ArrowControl : ContentControl
{
  /// <summary>
  /// The dependency property for the <see cref="Pen"/> property.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
  [Fxfb]
  public static readonly DependencyProperty PenProperty =
    DependencyProperty.Register(
      nameof(Pen),
      typeof(Pen),
      typeof(ArrowControl),
      new FrameworkPropertyMetadata(
        Pens.Gray,
        FrameworkPropertyMetadataOptions.AffectsRender));

  /// <summary>
  /// Gets/sets the pen.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
  [CanBeNull]
  public Pen? Pen
  {
    // MelbeTra disable once RedundantCast
    // On .NET 4.0 the return value of
    // GetValue method is object.
    get => (Pen)GetValue(PenProperty);
    set => SetValue(PenProperty, value);
  }

  static ArrowControl()
  {
    // These fields are assigned in the static constructor so registration happens before the
    // default style key override below.
    OrientationProperty =
      DependencyProperty.Register(
        nameof(Orientation),
        typeof(Orientation),
        typeof(ArrowControl),
        new FrameworkPropertyMetadata(Orientation.Horizontal));

    // Changing the head width only affects arrangement; the panel that places the arrow reads it
    // to size the arrow's bounds.
    ArrowHeadWidthProperty =
      DependencyProperty.Register(
        nameof(ArrowHeadWidth),
        typeof(double),
        typeof(ArrowControl),
        new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.AffectsArrange));

    DefaultStyleKeyProperty.OverrideMetadata(
      typeof(ArrowControl),
      new FrameworkPropertyMetadata(typeof(ArrowControl)));
  }

  /// <summary>
  /// The dependency property for the <see cref="Orientation"/> property.
  /// </summary>
  /// <remarks>
  /// Default value is <see cref="Orientation.Horizontal"/>
  /// </remarks>

  [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
  [Fxfb]
  public static readonly DependencyProperty OrientationProperty;

  /// <summary>
  /// Gets/sets the orientation.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
  public Orientation Orientation
  {
    // MelbeTra disable once RedundantCast
    // On .NET 4.0 the return value of
    // GetValue method is object.
    get => (Orientation)GetValue(OrientationProperty);
    set => SetValue(OrientationProperty, value);
  }

  /// <summary>
  /// The dependency property for the <see cref="ArrowHeadWidth"/> property.
  /// </summary>
  /// <value>
  /// Gets/sets the width of the arrow head.
  /// Default value is 10.0
  /// </value>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
  [Fxfb]
  public static readonly DependencyProperty ArrowHeadWidthProperty;

  /// <summary>
  /// Gets/sets the width of the arrow head.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
  [Fxfb]
  public double ArrowHeadWidth
  {
    // MelbeTra disable once RedundantCast
    // On .NET 4.0 the return value of
    // GetValue method is object.
    get => (double)GetValue(ArrowHeadWidthProperty);
    set => SetValue(ArrowHeadWidthProperty, value);
  }

  /// <inheritdoc />
  protected override Size MeasureOverride(Size constraint)
  {
    // An unset Width or Height is NaN, so the arrow falls back to 10 on that axis regardless of
    // the available size.
    double width = double.IsNaN(Width) ? 10.0 : Width;
    double height = double.IsNaN(Height) ? 10.0 : Height;
    return new Size(width, height);
  }
}
