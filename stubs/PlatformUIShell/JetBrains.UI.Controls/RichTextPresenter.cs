// Stand-in for the platform's WPF element that shows a rich text: the stand-in shows its plain text, on one line or
// wrapped.
using System.Windows;
using System.Windows.Controls;

namespace JetBrains.UI.Controls
{
  public class RichTextPresenter : TextBlock
  {
    public RichTextPresenter()
    {
    }

    public RichTextPresenter(RichText.RichText richText)
    {
      RichText = richText;
    }

    public static readonly DependencyProperty RichTextProperty = DependencyProperty.Register(nameof(RichText),
      typeof(RichText.RichText), typeof(RichTextPresenter),
      new PropertyMetadata(null, (element, args) => ((RichTextPresenter) element).Text = (args.NewValue as RichText.RichText)?.Text));

    public RichText.RichText RichText
    {
      get => (RichText.RichText) GetValue(RichTextProperty);
      set => SetValue(RichTextProperty, value);
    }

    /// <summary>Whether the text's colours are made to contrast with the background (the stand-in draws them as they are).</summary>
    public bool IsAutoContrasted { get; set; } = true;

    /// <summary>The most lines shown: one keeps the text on a line; zero for no limit.</summary>
    public int MaxLineCount
    {
      get => TextWrapping == TextWrapping.NoWrap ? 1 : 0;
      set => TextWrapping = value == 1 ? TextWrapping.NoWrap : TextWrapping.Wrap;
    }
  }
}
