/*
 * Builds query clauses that filter types by assembly name, keeping matching types for Like and
 * non-matching ones for NotLike. Each clause holds a lambda, so the factory creates the
 * AssemblyTrafficGenerator only when the clause invokes it. The lambda captures the assemblies
 * collection by reference.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.dotMemory.Core;
using JetBrains.dotMemoryUnit.Server.Model.Interface;

namespace JetBrains.dotMemoryUnit.Server.Model
{
  [UsedImplicitly]
  public class TrafficAssemblyProperty : ITrafficAssemblyProperty
  {
    private readonly IFactory myFactory;

    public TrafficAssemblyProperty([NotNull] IFactory factory)
    {
      if (factory == null) throw new ArgumentNullException(nameof(factory));
      myFactory = factory;
    }
    
    public ITrafficTypeQueryClause Like(IReadOnlyCollection<string> assemblies)
    {
      return new TrafficTypeQueryClause(() => myFactory.Create<AssemblyTrafficGenerator>(assemblies, true));
    }

    public ITrafficTypeQueryClause NotLike(IReadOnlyCollection<string> assemblies)
    {
      return new TrafficTypeQueryClause(() => myFactory.Create<AssemblyTrafficGenerator>(assemblies, false));
    }
  }
}
