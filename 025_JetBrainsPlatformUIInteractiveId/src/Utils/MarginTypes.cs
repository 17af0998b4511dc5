using System.Windows;
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.Platform.UIInteractive.Ide.Controls.Utils
{
  /// <summary>The margins, in pixels, of the kinds that the UI automation's margin wrapper names.</summary>
  public static class MarginTypes
  {
    public static Thickness GetMargin(BeMargin margin)
    {
      switch (margin)
      {
        case BeMargin.Small:
          return new Thickness(2);
        case BeMargin.Medium:
          return new Thickness(4);
        case BeMargin.Large:
          return new Thickness(8);
        default:
          return new Thickness(0);
      }
    }
  }
}
