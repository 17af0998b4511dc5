// Stand-in for the IDE's host of the icons that its UI models carry (the IDE's UI, not rebuilt): the model's icon of an
// icon of this side.
using JetBrains.Rider.Model;
using JetBrains.UI.Icons;

namespace JetBrains.IDE.UI
{
  public interface IIconHost
  {
    Icon Transform(IconId iconId);
  }
}
