// Stand-in for the platform's WPF element that shows a themed icon: the stand-in keeps the icon's id and draws nothing.
using System.Windows;

namespace JetBrains.UI.Icons
{
  public class ThemedIconViewImage : FrameworkElement
  {
    /// <summary>An element whose icon is its data context's (an icon id).</summary>
    public ThemedIconViewImage()
    {
      DataContextChanged += (sender, args) => IconId = args.NewValue as IconId;
    }

    public ThemedIconViewImage(IconId iconId)
    {
      IconId = iconId;
    }

    public IconId IconId { get; set; }
  }
}
