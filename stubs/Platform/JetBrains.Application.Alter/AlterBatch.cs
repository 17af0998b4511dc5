// Stand-in for the platform's batch of alters: commits and actions sent as one, visited in the order added.
using System.Collections.Generic;

namespace JetBrains.Application.Alter
{
  public sealed class AlterBatch : IAlterRunnable
  {
    private AlterBatch(IReadOnlyList<IAlterRunnable> runnables)
    {
      Runnables = runnables;
    }

    public IReadOnlyList<IAlterRunnable> Runnables { get; }

    public void Accept(IAlterRunnableVisitor visitor)
    {
      foreach (var runnable in Runnables)
        runnable.Accept(visitor);
    }

    public sealed class Builder
    {
      private readonly List<IAlterRunnable> myRunnables = new List<IAlterRunnable>();

      public void Add(IAlterRunnable runnable) => myRunnables.Add(runnable);

      public AlterBatch Build() => new AlterBatch(myRunnables.ToArray());
    }
  }
}
