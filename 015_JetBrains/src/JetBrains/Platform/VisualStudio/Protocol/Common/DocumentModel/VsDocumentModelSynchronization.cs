/*
 * Shell component holding one UnguardedCallbackMerger, bound to the shell lifetime and to the
 * threading reentrancy guard. The merger is created with interface invocation trace recording
 * switched on.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Util.Concurrency;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.DocumentModel
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class VsDocumentModelSynchronization
  {
    public readonly UnguardedCallbackMerger UnguardedCallbacks;

    public VsDocumentModelSynchronization(Lifetime lifetime, IThreading threading)
    {
      UnguardedCallbacks = new UnguardedCallbackMerger(
        lifetime, threading.ReentrancyGuard,
        UnguardedCallbackMerger.BehaviorFlags.RecordInterfaceInvocationTrace);
    }
  }
}
