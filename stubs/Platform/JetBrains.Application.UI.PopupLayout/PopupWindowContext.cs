// Stand-in for the platform's context of a popup window (its anchor and owner), for as long as its lifetime lives; it
// tells its popups when the selection changed, when it was deactivated or scrolled, and of any other action there.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.PopupLayout
{
  public class PopupWindowContext : IPopupWindowContext
  {
    protected readonly Lifetime myLifetime;

    public PopupWindowContext(Lifetime lifetime)
    {
      Lifetime = lifetime;
      myLifetime = lifetime;
    }

    /// <summary>A context of the action manager's popups.</summary>
    public PopupWindowContext(Lifetime lifetime, JetBrains.Application.UI.Actions.ActionManager.IActionManager actionManager) : this(lifetime)
    {
    }

    public Lifetime Lifetime { get; }

    public ISimpleSignal SelectionChanged { get; } = new SimpleSignal("PopupWindowContext.SelectionChanged");

    public ISimpleSignal Deactivated { get; } = new SimpleSignal("PopupWindowContext.Deactivated");

    public ISimpleSignal AnyOtherAction { get; } = new SimpleSignal("PopupWindowContext.AnyOtherAction");

    public ISimpleSignal Scroll { get; } = new SimpleSignal("PopupWindowContext.Scroll");

    protected void FireSelectionChanged() => SelectionChanged.Fire();

    protected void FireDeactivated() => Deactivated.Fire();

    protected void FireAnyOtherAction() => AnyOtherAction.Fire();

    protected void FireScroll() => Scroll.Fire();

    /// <summary>The layouter of the popups of the context; none here, where the host places them.</summary>
    public virtual IPopupLayouter CreateLayouter(Lifetime lifetime) => null;
  }
}
