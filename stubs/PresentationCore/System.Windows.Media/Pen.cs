// Stand-in for WPF's pen (PresentationCore; test-only WPF under Mono): the brush, thickness, dashes, caps and joins
// that a style draws its outlines with, frozen and cloned as a freezable; nothing is drawn here.
using System.Windows.Media.Animation;

namespace System.Windows.Media
{
  public sealed class Pen : Animatable
  {
    public static readonly DependencyProperty BrushProperty = DependencyProperty.Register("Brush", typeof(Brush), typeof(Pen));
    public static readonly DependencyProperty ThicknessProperty =
      DependencyProperty.Register("Thickness", typeof(double), typeof(Pen), new PropertyMetadata(1.0));
    public static readonly DependencyProperty DashStyleProperty =
      DependencyProperty.Register("DashStyle", typeof(DashStyle), typeof(Pen), new PropertyMetadata(DashStyles.Solid));
    public static readonly DependencyProperty StartLineCapProperty = DependencyProperty.Register("StartLineCap", typeof(PenLineCap), typeof(Pen));
    public static readonly DependencyProperty EndLineCapProperty = DependencyProperty.Register("EndLineCap", typeof(PenLineCap), typeof(Pen));
    public static readonly DependencyProperty DashCapProperty =
      DependencyProperty.Register("DashCap", typeof(PenLineCap), typeof(Pen), new PropertyMetadata(PenLineCap.Square));
    public static readonly DependencyProperty LineJoinProperty = DependencyProperty.Register("LineJoin", typeof(PenLineJoin), typeof(Pen));
    public static readonly DependencyProperty MiterLimitProperty =
      DependencyProperty.Register("MiterLimit", typeof(double), typeof(Pen), new PropertyMetadata(10.0));

    public Pen()
    {
    }

    public Pen(Brush brush, double thickness)
    {
      Brush = brush;
      Thickness = thickness;
    }

    public Brush Brush
    {
      get => (Brush)GetValue(BrushProperty);
      set => SetValue(BrushProperty, value);
    }

    public double Thickness
    {
      get => (double)GetValue(ThicknessProperty);
      set => SetValue(ThicknessProperty, value);
    }

    public double MiterLimit
    {
      get => (double)GetValue(MiterLimitProperty);
      set => SetValue(MiterLimitProperty, value);
    }

    public DashStyle DashStyle
    {
      get => (DashStyle)GetValue(DashStyleProperty);
      set => SetValue(DashStyleProperty, value);
    }

    public PenLineCap StartLineCap => (PenLineCap)GetValue(StartLineCapProperty);

    public PenLineCap EndLineCap => (PenLineCap)GetValue(EndLineCapProperty);

    public PenLineCap DashCap => (PenLineCap)GetValue(DashCapProperty);

    public PenLineJoin LineJoin => (PenLineJoin)GetValue(LineJoinProperty);

    public new Pen Clone() => (Pen)base.Clone();

    protected override Freezable CreateInstanceCore() => new Pen();
  }
}
