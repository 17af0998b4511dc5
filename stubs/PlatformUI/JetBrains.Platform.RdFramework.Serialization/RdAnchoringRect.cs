// Stand-in for the platform's rectangle a popup is anchored to, as the transport carries it, for a lifetime.
using JetBrains.Lifetimes;
using JetBrains.Util.Media;

namespace JetBrains.Platform.RdFramework.Serialization
{
  public class RdAnchoringRect
  {
    private RdAnchoringRect(Lifetime lifetime, JetRect rect)
    {
      Lifetime = lifetime;
      Rect = rect;
    }

    public Lifetime Lifetime { get; }

    public JetRect Rect { get; }

    public static RdAnchoringRect Wrap(Lifetime lifetime, JetRect rect) => new RdAnchoringRect(lifetime, rect);
  }
}
