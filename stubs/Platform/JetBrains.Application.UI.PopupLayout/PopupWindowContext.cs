// Stand-in for the platform's context of a popup window (its anchor and owner), for as long as its lifetime lives.
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.PopupLayout
{
  public class PopupWindowContext : IPopupWindowContext
  {
    public PopupWindowContext(Lifetime lifetime)
    {
      Lifetime = lifetime;
    }

    /// <summary>A context of the action manager's popups.</summary>
    public PopupWindowContext(Lifetime lifetime, JetBrains.Application.UI.Actions.ActionManager.IActionManager actionManager) : this(lifetime)
    {
    }

    public Lifetime Lifetime { get; }

    /// <summary>The layouter of the popups of the context; none here, where the host places them.</summary>
    public virtual IPopupLayouter CreateLayouter(Lifetime lifetime) => null;
  }
}
