/*
 * Turns the debugger's breakpoint-changed callback into a SimpleSignal whose subscribers are
 * notified on each change, for as long as the given lifetime lasts.
 */
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using Microsoft.VisualStudio.Debugger.Interop.Internal;

namespace JetBrains.PsiFeatures.VisualStudio.JustVs10.Debugger
{
  // MelbeTra disable once InconsistentNaming
  public class VsInternalBreakpointsNotifier : IVsInternalBreakpoins, IBreakpointEvents
  {
    public VsInternalBreakpointsNotifier(Lifetime lifetime, IDebuggerInternal debuggerInternal)
    {
      Changed = new SimpleSignal(lifetime, "VsInternalBreakpointNotifier.Changed");
      // Registers this object as a breakpoint event sink now and unregisters it when the lifetime
      // terminates, so callbacks stop together with the signal.
      lifetime.AddBracket(
        () => { debuggerInternal.BreakpointManager.AdviseEvents(this); },
        () => { debuggerInternal.BreakpointManager.UnadviseEvents(this); }
        );
    }

    public ISimpleSignal Changed { get; }

    int IBreakpointEvents.Changed()
    {
      Changed.Fire();
      // Zero reports success back to the debugger.
      return 0;
    }
  }
}
