// Stand-in for the signals of a workspace that runs in this process: firing a signal calls its handlers at once.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Workspace.Local
{
  public sealed class WorkspaceSignals : IWorkspaceSignalReceiver
  {
    private readonly List<KeyValuePair<SignalId, Action>> myHandlers = new List<KeyValuePair<SignalId, Action>>();

    public void AdviseSignal(Lifetime lifetime, SignalId signalId, Action handler)
    {
      var entry = new KeyValuePair<SignalId, Action>(signalId, handler);
      lock (myHandlers)
        myHandlers.Add(entry);
      lifetime.OnTermination(() =>
      {
        lock (myHandlers)
          myHandlers.Remove(entry);
      });
    }

    public void Fire(SignalId signalId)
    {
      List<Action> handlers;
      lock (myHandlers)
        handlers = myHandlers.Where(pair => pair.Key.Equals(signalId)).Select(pair => pair.Value).ToList();
      foreach (var handler in handlers)
        handler();
    }
  }
}
