// Stand-in for the coverage workspace client's receiver of the signals that a workspace fires: each signal, by its id,
// calls the handlers advised to it while their lifetimes last; the workspace's components fire them through it.
using System;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.ClientCore.Workspaces.Model.Interface
{
  public interface IWorkspaceSignalReceiver
  {
    void AdviseSignal(Lifetime lifetime, SignalId signalId, Action handler);

    void Fire(SignalId signalId);
  }
}
