/*
 * A popup window context backed by a model obtained from the frontend interop. The context owns a
 * private lifetime that ends when the lifetime of its last subscriber ends. The public constructor
 * counts the caller's lifetime as the first subscriber, and each CreateLayouter call adds another.
 * The model's Deactivated and SelectionChanged signals are forwarded to the base class's fire
 * methods, each followed by FireAnyOtherAction.
 */
using System.Threading;
using JetBrains.Annotations;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.IDE.UI.Extensions;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.WindowManagement;
using JetBrains.Util.Media;

namespace JetBrains.Platform.VisualStudio.Backend.Shell.WindowManagement
{
  public class VsFramePopupWindowContext : PopupWindowContext
  {
    private readonly VsFramePopupWindowContextModel myPopupWindowContext;
    private readonly LifetimeDefinition myLifetimeDefinition;
    /// <summary>
    /// Number of subscriber lifetimes still alive; it is changed only through Interlocked because
    /// lifetimes can end on any thread.
    /// </summary>
    private int mySubscribersCount;

    private VsFramePopupWindowContext(LifetimeDefinition lifetimeDefinition, [CanBeNull] IActionManager actionManager)
      : base(lifetimeDefinition.Lifetime, actionManager)
    {
      myLifetimeDefinition = lifetimeDefinition.EnsureEverTerminated_FreeThreaded("VsFramePopupWindowContext", false);
    }

    public VsFramePopupWindowContext(Lifetime lifetime, [CanBeNull] IActionManager actionManager, IVsPopupWindowContextInterop interop)
      : this(Lifetime.Define(), actionManager)
    {
      myPopupWindowContext = interop.GetVsPopupWindowContextModel(myLifetime).NotNull("interop.GetVsPopupWindowContextModel(myLifetime)");
      myPopupWindowContext.Deactivated.Advise(myLifetime, _=>OnDeactivated());
      myPopupWindowContext.SelectionChanged.Advise(myLifetime, _=>OnSelectionChanged());
      AddSubscriber(lifetime);
    }

    public override IPopupLayouter CreateLayouter(Lifetime lifetime)
    {
      AddSubscriber(lifetime);
      // LayouterData is read once, so the dispositions are fixed when the layouter is made, while
      // the rectangle keeps following the model.
      var data = myPopupWindowContext.LayouterData.Value;
      var anchoringRect = new AnchoringRect();
      data.Rectangle.FlowInto<JetPhysicalRect>(lifetime, anchoringRect.Rectangle);
      return new DockingLayouter(lifetime, anchoringRect, data.Dispositions, 0, true);
    }

    private void AddSubscriber(Lifetime lifetime)
    {
      Interlocked.Increment(ref mySubscribersCount);
      // For example, the constructor's lifetime plus one layouter gives a count of 2. Ending both
      // brings it to 0, which terminates the context's own lifetime and with it the model
      // subscriptions.
      lifetime.OnTermination(RemoveSubscriber);
    }

    private void RemoveSubscriber()
    {
      if (Interlocked.Decrement(ref mySubscribersCount) == 0)
      {
        myLifetimeDefinition.Terminate();
      }
    }

    public void OnSelectionChanged()
    {
      FireSelectionChanged();
      FireAnyOtherAction();
    }

    public void OnDeactivated()
    {
      FireDeactivated();
      FireAnyOtherAction();
    }
  }
}
