/*
 * Connects the backend undo manager to a protocol extension. After binding, it publishes
 * IsLongLivingUnitOpen as the inverse of "no long-living undo units are open". It closes all such
 * units whenever the peer fires OnLongLivingCloseRequest, and it forwards undo and redo
 * executions, keyed by unit id, to the manager.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Collections.Viewable;
using JetBrains.Core;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.VisualStudio.Protocol.Backend.DocumentModel;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  [RdExt]
  public class UndoManagerFrontToBackInterop : RdExtReflectionBindableBase, IUndoManagerFrontToBackInterop
  {
    private readonly VsUndoManagerBackend myUndoManager;

    public UndoManagerFrontToBackInterop(Lifetime lifetime, RdShell rd,
      VsUndoManagerBackend undoManager)
    {
      myUndoManager = undoManager;
      // Binding comes before the two subscriptions below because they use the get-only properties
      // that this binding fills.
      rd.InitBind(this, lifetime);
      // Invert turns emptiness into openness. For example, one open unit makes AreEmpty false, so
      // true flows into IsLongLivingUnitOpen, and that value keeps updating for the lifetime.
      myUndoManager.OpenedLongLivingUndoUnit.AreEmpty.Invert(lifetime).FlowInto(lifetime, IsLongLivingUnitOpen);
      OnLongLivingCloseRequest.Advise(lifetime, () => { myUndoManager.CloseLongLivingUndoUnits(); });
    }

    public IViewableProperty<bool> IsLongLivingUnitOpen { get; }
    public JetBrains.Collections.Viewable.ISignal<Unit> OnLongLivingCloseRequest { get; }

    public void OnBackendUndoActionExecution(int unitId, bool undo)
    {
      myUndoManager.OnBackendUndoActionExecution(unitId, undo);
    }
  }
}
