// Stand-in for the platform's model of a view that shows a themed icon.
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.UIAutomation.Peers
{
  public class ThemedIconAutomation : AAutomation
  {
    public ThemedIconAutomation(IconId icon)
    {
      Icon = icon;
    }

    public IconId Icon { get; }
  }
}
