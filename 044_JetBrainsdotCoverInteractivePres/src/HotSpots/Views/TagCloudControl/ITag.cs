/*
 * One tag in a tag cloud: its text, font size, color and rich text tooltip.
 */
using System.Windows.Media;
using JetBrains.UI.RichText;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Views.TagCloudControl
{
  public interface ITag
  {
    string Text { get; }
    double FontSize { get; }
    Color Color { get; }
    RichTextBlock ToolTip { get; }
  }
}
