// Stand-in for the platform's WPF control that shows a rich text: its parts as runs of their font style and colours.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace JetBrains.UI.RichText
{
  public class RichTextControl : TextBlock
  {
    private RichText myText;

    public new RichText Text
    {
      get => myText;
      set
      {
        myText = value;
        Inlines.Clear();
        if (value == null) return;
        foreach (var part in value.GetFormattedParts())
        {
          var run = new Run(part.Text);
          var style = part.Style;
          if (style != null)
          {
            if ((style.FontStyle & JetFontStyles.Bold) != 0) run.FontWeight = FontWeights.Bold;
            if ((style.FontStyle & JetFontStyles.Italic) != 0) run.FontStyle = FontStyles.Italic;
            if (!style.ForegroundColor.IsEmpty) run.Foreground = Brush(style.ForegroundColor);
            if (!style.BackgroundColor.IsEmpty) run.Background = Brush(style.BackgroundColor);
          }
          Inlines.Add(run);
        }
      }
    }

    private static System.Windows.Media.Brush Brush(System.Drawing.Color color) =>
      new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
  }
}
