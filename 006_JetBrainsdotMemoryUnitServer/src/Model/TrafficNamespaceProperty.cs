/*
 * Builds query clauses that filter types by namespace: Like keeps types in the given namespaces
 * and NotLike keeps all others. Each namespace is passed as a list of its parts. The factory makes
 * a NamespaceTrafficGenerator only when the clause invokes its lambda, not when Like or NotLike
 * returns.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.dotMemory.Core;
using JetBrains.dotMemoryUnit.Server.Model.Interface;

namespace JetBrains.dotMemoryUnit.Server.Model
{
  [UsedImplicitly]
  public class TrafficNamespaceProperty : ITrafficNamespaceProperty
  {
    private readonly IFactory myFactory;

    public TrafficNamespaceProperty([NotNull] IFactory factory)
    {
      if (factory == null) throw new ArgumentNullException(nameof(factory));

      myFactory = factory;
    }

    public ITrafficTypeQueryClause Like(IReadOnlyCollection<IReadOnlyCollection<string>> namespaces)
    {
      return new TrafficTypeQueryClause(() => myFactory.Create<NamespaceTrafficGenerator>(namespaces, true));
    }

    public ITrafficTypeQueryClause NotLike(IReadOnlyCollection<IReadOnlyCollection<string>> namespaces)
    {
      return new TrafficTypeQueryClause(() => myFactory.Create<NamespaceTrafficGenerator>(namespaces, false));
    }
  }
}
