/*
 * Registers a data rule that, for the registration lifetime, supplies a PopupWindowContextSource
 * under UIDataConstants.PopupWindowContextSource. The rule calls
 * TryGetActivePopupWindowContextSource. That method returns null while the interop reports no
 * popup context available. Otherwise it returns a source whose factory builds a
 * VsFramePopupWindowContext for the lifetime it is given.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.DataContext;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.WindowManagement;

namespace JetBrains.Platform.VisualStudio.Backend.Shell.WindowManagement
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class VsPopupWindowContextDataRules
  {
    private readonly IActionManager myActionManager;
    [NotNull] private readonly IVsPopupWindowContextInterop myVsPopupWindowContextInterop;

    public VsPopupWindowContextDataRules(Lifetime lifetime, [NotNull] IActionManager actionManager, [NotNull] IVsPopupWindowContextInterop vsPopupWindowContextInterop, [NotNull] IThreading threading)
    {
      // All three dependencies are checked before anything is stored or registered.
      if (actionManager == null)
        throw new ArgumentNullException("actionManager");
      if (vsPopupWindowContextInterop == null)
        throw new ArgumentNullException("vsPopupWindowContextInterop");
      if (threading == null)
        throw new ArgumentNullException("threading");
      myActionManager = actionManager;
      myVsPopupWindowContextInterop = vsPopupWindowContextInterop;
      myActionManager.DataContexts.RegisterDataRule(lifetime,
        new AmbientSelectionMainThreadDataRule<PopupWindowContextSource>("ContextInActiveToolWindow", UIDataConstants.PopupWindowContextSource,
          threading, TryGetActivePopupWindowContextSource));
    }

    [CanBeNull]
    internal PopupWindowContextSource TryGetActivePopupWindowContextSource(IDataContext b)
    {
      // Availability is read each time the data is requested, not cached.
      if (!myVsPopupWindowContextInterop.VsPopupWindowContextAvailable.Value)
        return null;
      // Each factory call creates a new context, and each context requests its own model from the
      // interop.
      return new PopupWindowContextSource(l => new VsFramePopupWindowContext(l, myActionManager, myVsPopupWindowContextInterop));
    }
  }
}
