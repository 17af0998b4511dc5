// Stand-in for the IDE's list of actions whose availability is updated asynchronously (a host, not rebuilt).
using System;
using System.Collections.Generic;

namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Handlers
{
  public class AsyncUpdateList
  {
    public IList<Action> Updates { get; } = new List<Action>();
  }
}
