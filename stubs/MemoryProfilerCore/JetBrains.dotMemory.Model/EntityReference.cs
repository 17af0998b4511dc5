// Stand-in for the memory profiler's entity reference that computes its entity with a function on each request.
using System;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Core;
using JetBrains.Lifetimes;

namespace JetBrains.dotMemory.Model
{
  public sealed class EntityReference<T> : IEntityReference<T>
  {
    private readonly Func<IExecutionController, Lifetime, T> myGet;

    public EntityReference(Func<IExecutionController, Lifetime, T> get)
    {
      myGet = get;
    }

    public T GetEntity(IExecutionController executionController, Lifetime lifetime) => myGet(executionController, lifetime);
  }
}
