// Stand-in for the platform's WPF element that shows a rich text: the stand-in shows its plain text.
using System.Windows;
using System.Windows.Controls;

namespace JetBrains.UI.Controls
{
  public class RichTextPresenter : TextBlock
  {
    public static readonly DependencyProperty RichTextProperty = DependencyProperty.Register(nameof(RichText),
      typeof(RichText.RichText), typeof(RichTextPresenter),
      new PropertyMetadata(null, (element, args) => ((RichTextPresenter) element).Text = (args.NewValue as RichText.RichText)?.Text));

    public RichText.RichText RichText
    {
      get => (RichText.RichText) GetValue(RichTextProperty);
      set => SetValue(RichTextProperty, value);
    }
  }
}
