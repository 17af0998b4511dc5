// Stand-in for the platform's older lifetime definition that is its lifetime at the same time: what is added to it is
// disposed when it is terminated.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public class ObsoleteLifetimeAndDefinitionAtTheSameTime : LifetimeDefinition
  {
    public void Add(IDisposable disposable) => OnTermination(disposable.Dispose);
  }
}
