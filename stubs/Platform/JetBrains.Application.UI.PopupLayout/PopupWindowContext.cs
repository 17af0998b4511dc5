// Stand-in for the platform's context of a popup window (its anchor and owner), for as long as its lifetime lives.
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.PopupLayout
{
  public class PopupWindowContext
  {
    public PopupWindowContext(Lifetime lifetime)
    {
      Lifetime = lifetime;
    }

    public Lifetime Lifetime { get; }
  }
}
