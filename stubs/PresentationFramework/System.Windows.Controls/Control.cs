// Stand-in for WPF's control (Mono has no WPF), for the tests' output only: a framework element that draws nothing, in its font.
namespace System.Windows.Controls
{
  public class Control : FrameworkElement
  {
    public static readonly DependencyProperty TemplateProperty = DependencyProperty.Register("Template", typeof(ControlTemplate), typeof(Control));

    public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Media.Brush), typeof(Control));

    public Media.FontFamily FontFamily { get; set; }

    public ControlTemplate Template
    {
      get => (ControlTemplate) GetValue(TemplateProperty);
      set => SetValue(TemplateProperty, value);
    }

    internal override FrameworkTemplate TemplateInternal => Template;

    public Media.Brush Background
    {
      get => (Media.Brush) GetValue(BackgroundProperty);
      set => SetValue(BackgroundProperty, value);
    }

    public double FontSize { get; set; }
  }
}
