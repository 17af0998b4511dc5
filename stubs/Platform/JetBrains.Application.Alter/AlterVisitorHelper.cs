// Stand-in for the platform's helpers of alters: the requests of a runnable's commits and actions.
using System.Collections.Generic;

namespace JetBrains.Application.Alter
{
  public static class AlterVisitorHelper
  {
    public static IList<IAlterRequest> CollectRequests(IAlterRunnable runnable)
    {
      var collector = new Collector();
      runnable.Accept(collector);
      return collector.Requests;
    }

    private sealed class Collector : IAlterRunnableVisitor
    {
      public readonly List<IAlterRequest> Requests = new List<IAlterRequest>();

      public void Visit(AlterCommit commit) => Requests.Add(commit.Request);

      public void Visit(AlterAction action) => Requests.Add(action.Request);
    }
  }
}
