// Stand-in for WPF's stylus (PresentationCore; test-only WPF under Mono): the attached properties of the system's pen and
// touch gestures, which 029's canvas turns off on itself (no pen or touch input comes here).
namespace System.Windows.Input
{
  public static class Stylus
  {
    public static readonly DependencyProperty IsFlicksEnabledProperty =
      DependencyProperty.RegisterAttached("IsFlicksEnabled", typeof(bool), typeof(Stylus), new PropertyMetadata(true));

    public static readonly DependencyProperty IsTapFeedbackEnabledProperty =
      DependencyProperty.RegisterAttached("IsTapFeedbackEnabled", typeof(bool), typeof(Stylus), new PropertyMetadata(true));

    public static readonly DependencyProperty IsPressAndHoldEnabledProperty =
      DependencyProperty.RegisterAttached("IsPressAndHoldEnabled", typeof(bool), typeof(Stylus), new PropertyMetadata(true));

    public static readonly DependencyProperty IsTouchFeedbackEnabledProperty =
      DependencyProperty.RegisterAttached("IsTouchFeedbackEnabled", typeof(bool), typeof(Stylus), new PropertyMetadata(true));

    public static void SetIsFlicksEnabled(DependencyObject element, bool enabled) => element.SetValue(IsFlicksEnabledProperty, enabled);

    public static void SetIsTapFeedbackEnabled(DependencyObject element, bool enabled) => element.SetValue(IsTapFeedbackEnabledProperty, enabled);

    public static void SetIsPressAndHoldEnabled(DependencyObject element, bool enabled) => element.SetValue(IsPressAndHoldEnabledProperty, enabled);

    public static void SetIsTouchFeedbackEnabled(DependencyObject element, bool enabled) => element.SetValue(IsTouchFeedbackEnabledProperty, enabled);
  }
}
