// Stand-in for the profiler tools' common interceptor of actions: told of each action before it runs, in the order of
// its priority.
using System;

namespace JetBrains.Common.Util.Shell.Actions
{
  public interface IActionInterceptor
  {
    /// <summary>Interceptors with a lower priority are told first.</summary>
    int Priority { get; }

    void DoBeforeExecute(Type actionType);
  }
}
