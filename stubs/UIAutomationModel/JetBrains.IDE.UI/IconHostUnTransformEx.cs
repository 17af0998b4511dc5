// Stand-in for the IDE's icon host's icon of this side for an icon of 054's model (the IDE's UI, not rebuilt): 054's icon
// carries no id, so it stands for itself; none for none.
using JetBrains.Rider.Model;

namespace JetBrains.IDE.UI
{
  public static class IconHostUnTransformEx
  {
    public static object UnTransform(this IconHostBase host, Icon icon) => icon;
  }
}
