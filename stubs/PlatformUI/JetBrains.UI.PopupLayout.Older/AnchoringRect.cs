// Stand-in for the platform's older anchor of a popup: a rectangle (in WPF units) that its owner sets for as long as
// its lifetime lasts; an empty or zero one for nothing to anchor to.
using System.Windows;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.UI.PopupLayout.Older
{
  public class AnchoringRect
  {
    protected readonly Lifetime myLifetime;

    protected AnchoringRect(Lifetime lifetime)
    {
      myLifetime = lifetime;
      Rectangle = new Property<Rect>(lifetime, GetType().Name + ".Rectangle");
    }

    public IProperty<Rect> Rectangle { get; }
  }
}
