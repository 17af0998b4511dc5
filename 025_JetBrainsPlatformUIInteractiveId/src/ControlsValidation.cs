using System.Windows;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  /// <summary>The attached mark, on a WPF element, that its parent shows the validation of the controls in it (so they
  /// don't show their own).</summary>
  public static class ControlsValidation
  {
    public static readonly DependencyProperty ValidationHandledProperty = DependencyProperty.RegisterAttached("ValidationHandled", typeof(bool),
      typeof(ControlsValidation), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

    public static bool GetValidationHandled(DependencyObject element) => element != null && (bool) element.GetValue(ValidationHandledProperty);

    public static void SetValidationHandled(DependencyObject element, bool value) => element.SetValue(ValidationHandledProperty, value);
  }
}
