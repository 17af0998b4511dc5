/*
 * Passes MSBuild loader errors on to every registered consumer. A consumer stays registered only
 * until the lifetime it was registered with ends.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.DataFlow;

namespace JetBrains.ProjectModel.MsBuild.Diagnostics
{
  [ShellComponent]
  public class MsBuildErrorConsumers
  {
    private readonly List<IMsBuildErrorConsumer> myConsumers = new List<IMsBuildErrorConsumer>();

    public void RegisterConsumer(Lifetime lifetime, IMsBuildErrorConsumer consumer)
    {
      myConsumers.Add(consumer);
      // When the lifetime ends, the consumer is removed. Registering the same consumer twice adds
      // two entries, and each termination removes only one of them.
      lifetime.AddAction(() => myConsumers.Remove(consumer));
    }

    internal void LogError(IMsBuildLoaderError error)
    {
      // Consumers are called in the order they were registered.
      foreach (var consumer in myConsumers) 
        consumer.LogError(error);
    }
  }
}
