// Stand-in for the IDE's host of the icons that its UI models carry (the IDE's UI, not rebuilt): an icon of this side,
// carried by its id.
using JetBrains.UI.Icons;

namespace JetBrains.IDE.UI
{
  public abstract class IconHostBase
  {
    public class IconLocalStub
    {
      public IconLocalStub(IconId iconId)
      {
        IconId = iconId;
      }

      public IconId IconId { get; }
    }
  }
}
