// Stand-in for the coverage workspace client's helpers of a workspace's signals: a handler called on each firing of the
// signal that the id names, while the lifetime lasts.
using System;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.ClientCore.Workspaces.Model.Interface
{
  public static class SignalIdEx
  {
    public static void Advise(this SignalId signalId, Lifetime lifetime, IWorkspaceSignalReceiver signalReceiver, Action handler) =>
      signalReceiver.AdviseSignal(lifetime, signalId, handler);
  }
}
