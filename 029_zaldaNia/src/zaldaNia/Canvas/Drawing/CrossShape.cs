using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.jalsaTro.UI;
using System.Reflection;

namespace zaldaNia.Canvas.Drawing
{
  /// <summary>
  /// Draws a cross (+) shape with four arms.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class CrossShape : System.Windows.Shapes.Shape
  {
    /// <summary>
    /// Defines the <see cref="Center"/> property.
    /// </summary>
    public static readonly System.Windows.DependencyProperty CenterProperty = System.Windows.DependencyProperty.Register("Center", typeof(System.Windows.Point), typeof(zaldaNia.Canvas.Drawing.CrossShape), new System.Windows.FrameworkPropertyMetadata((object)default(System.Windows.Point), System.Windows.FrameworkPropertyMetadataOptions.AffectsRender | System.Windows.FrameworkPropertyMetadataOptions.AffectsMeasure));
        
    /// <summary>
    /// Defines the <see cref="Offset"/> property.
    /// </summary>
    public static readonly System.Windows.DependencyProperty OffsetProperty = System.Windows.DependencyProperty.Register("Offset", typeof(double), typeof(zaldaNia.Canvas.Drawing.CrossShape), new System.Windows.FrameworkPropertyMetadata((object)3d, System.Windows.FrameworkPropertyMetadataOptions.AffectsRender | System.Windows.FrameworkPropertyMetadataOptions.AffectsMeasure));
    
    /// <summary>
    /// Gets or sets the center coordinates of the cross shape object.
    /// </summary>
    /// <value>The center.</value>
    public Point Center
    {
      get
      {
        return (Point)GetValue(CenterProperty);
      }
      set
      {
        SetValue(CenterProperty, value);
      }
    }

    /// <summary>
    /// Gets or sets the offset of the shortest arm of the cross shape.
    /// </summary>
    /// <value>The offset.</value>
    public double Offset
    {
      get
      {
        return (double)GetValue(OffsetProperty);
      }
      set
      {
        SetValue(OffsetProperty, value);
      }
    }

    /// <summary>
    /// Gets a Geometry bounding the shape, with two separate figures for two axes.
    /// </summary>
    /// <value>The defining geometry.</value>
    protected override System.Windows.Media.Geometry DefiningGeometry
    {
      get
      {
        // A new frozen geometry is built on each read, so changes to Center or Offset are
        // reflected the next time the shape requests it.
        StreamGeometry streamGeometry = new StreamGeometry();
        streamGeometry.FillRule = FillRule.EvenOdd;
        using(StreamGeometryContext context = streamGeometry.Open())
        {
          WriteGeometry(context);
        }
        streamGeometry.Freeze();

        return streamGeometry;
      }
    }

    /// <summary>
    /// Computes the geometry for the cross shape.
    /// </summary>
    private void WriteGeometry(StreamGeometryContext context)
    {
      // Despite the class description, the arms run diagonally: Offset 3 around (10,10) draws one
      // line from (7,7) to (13,13) and another from (13,7) to (7,13).
      double x = Center.X;
      double y = Center.Y;
      Point p1 = new Point(x - Offset, y - Offset);
      Point p2 = new Point(x + Offset, y - Offset);
      Point p3 = new Point(x - Offset, y + Offset);
      Point p4 = new Point(x + Offset, y + Offset);

      // Open, unfilled figure; only the stroke of the two diagonals is visible.
      context.BeginFigure(p1, false, false);
      context.LineTo(p4, true, true);
      // This segment is unstroked, so it just moves the pen to start the second diagonal without
      // drawing a connecting line.
      context.LineTo(p2, false, false);
      context.LineTo(p3, true, true);
    }
  }
}
