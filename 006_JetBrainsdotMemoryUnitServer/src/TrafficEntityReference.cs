/*
 * Wraps a generator function as an entity reference whose type aggregate is produced on first
 * request and reused afterwards.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Core;
using JetBrains.dotMemory.Model.Interface;
using JetBrains.Lifetimes;

namespace JetBrains.dotMemoryUnit.Server
{
  public class TrafficEntityReference : IEntityReference<TypeAggregate>
  {
    private readonly Func<IExecutionController, TypeAggregate> myGenerator;
    private TypeAggregate? myTypeAggregate;

    public TrafficEntityReference([NotNull] Func<IExecutionController, TypeAggregate> generator)
    {
      if (generator == null) throw new ArgumentNullException(nameof(generator));

      myGenerator = generator;
    }

    public TypeAggregate GetEntity(IExecutionController executionController, Lifetime lifetime)
    {
      // Do not re-execute
      if (myTypeAggregate == null)
      {
        // The generator always gets NullExecutionController, and GetEntity does not use the
        // controller and lifetime passed to it, so later calls return the cached value without
        // reporting progress.
        myTypeAggregate = myGenerator(NullExecutionController.Instance);
      }

      return myTypeAggregate.Value;
    }
  }
}
