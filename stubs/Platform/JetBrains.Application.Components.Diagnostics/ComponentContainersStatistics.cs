// Stand-in for the platform's statistics of the component containers: the time spent getting interfaces from outside
// the containers (the stand-in keeps no statistics).
using System;
using JetBrains.DataFlow;

namespace JetBrains.Application.Components.Diagnostics
{
  public static class ComponentContainersStatistics
  {
    /// <summary>Counts the time until the cookie is disposed as spent getting an outside interface of type T.</summary>
    public static IDisposable GettingExternalManagedInterface<T>() => Disposable.CreateAction(() => { });
  }
}
