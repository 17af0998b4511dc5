// Stand-in for the IDE's model of an icon control (the IDE's UI, not rebuilt): the icon of 054's model it shows.
using JetBrains.Rider.Model;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeIcon : BeControl
  {
    public BeIcon(Icon icon)
    {
      Icon = icon;
    }

    public Icon Icon { get; }
  }
}
