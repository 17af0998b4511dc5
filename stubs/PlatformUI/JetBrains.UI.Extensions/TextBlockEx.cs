// Stand-in for the platform's helpers of WPF text blocks: a run of text added at the end, a font applied.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using JetBrains.Util.RichText;

namespace JetBrains.UI.Extensions
{
  public static class TextBlockEx
  {
    public static TextBlock Append(this TextBlock textBlock, Inline inline)
    {
      textBlock.Inlines.Add(inline);
      return textBlock;
    }

    public static TextBlock Append(this TextBlock textBlock, string text)
    {
      textBlock.Inlines.Add(text);
      return textBlock;
    }

    /// <summary>A WPF element added in the flow of the text.</summary>
    public static TextBlock Append(this TextBlock textBlock, UIElement element)
    {
      textBlock.Inlines.Add(element);
      return textBlock;
    }

    /// <summary>The text block takes the WPF font's family, size, style and weight.</summary>
    public static void ApplyTo(this JetBrains.Application.UI.Components.Fonts.AvalonFont font, TextBlock textBlock)
    {
      textBlock.FontFamily = font.FontFamily;
      textBlock.FontSize = font.Size;
      textBlock.FontStyle = font.Style;
      textBlock.FontWeight = font.Weight;
    }

    /// <summary>The text block takes the font's family, size and style.</summary>
    public static void ApplyTo(this JetFont font, TextBlock textBlock)
    {
      textBlock.FontFamily = new FontFamily(font.FamilyName);
      textBlock.FontSize = font.Size * 96.0 / 72.0;
      textBlock.FontWeight = (font.Style & JetBrains.UI.RichText.JetFontStyles.Bold) != 0 ? FontWeights.Bold : FontWeights.Normal;
      textBlock.FontStyle = (font.Style & JetBrains.UI.RichText.JetFontStyles.Italic) != 0 ? FontStyles.Italic : FontStyles.Normal;
    }
  }
}
