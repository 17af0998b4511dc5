/*
 * Builds traffic type filters from a fluent clause syntax. Select takes a sequence of functions,
 * each mapping the syntax-sugar object to a clause, and returns a generator. The sugar exposes
 * type id, namespace and assembly properties, each with a positive and a negated match that
 * returns a clause, and a clause can produce its own generator. A generator's FilterTraffic takes
 * a reference to a parent TypeAggregate and an execution controller, and returns a TypeAggregate.
 */
using System;
using System.Collections.Generic;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Core;
using JetBrains.dotMemory.Dal.Interface.Metadata;
using JetBrains.dotMemory.Model.Interface;

namespace JetBrains.dotMemoryUnit.Server.Model.Interface
{
  public interface ITrafficQueryService
  {
    ITrafficTypeGenerator Select(params Func<ITrafficTypeQuerySyntaxSugar, ITrafficTypeQueryClause>[] sequence);
  }

  public interface ITrafficTypeGenerator
  {
    TypeAggregate FilterTraffic(IEntityReference<TypeAggregate> parent, IExecutionController executionController);
  }

  public interface ITrafficTypeQueryClause
  {
    ITrafficTypeGenerator GetGenerator();
  }

  public interface ITrafficTypeQuerySyntaxSugar
  {
    ITrafficTypeIdProperty TypeId { get; }

    ITrafficNamespaceProperty Namespace { get; }

    ITrafficAssemblyProperty Assembly { get; }
  }

  public interface ITrafficTypeIdProperty
  {
    ITrafficTypeQueryClause BelongsTo(IEnumerable<TypeId> collection);

    ITrafficTypeQueryClause NotBelongsTo(IEnumerable<TypeId> collection);
  }

  public interface ITrafficNamespaceProperty
  {
    ITrafficTypeQueryClause Like(IReadOnlyCollection<IReadOnlyCollection<string>> namespaces);

    ITrafficTypeQueryClause NotLike(IReadOnlyCollection<IReadOnlyCollection<string>> namespaces);
  }

  public interface ITrafficAssemblyProperty
  {
    ITrafficTypeQueryClause Like(IReadOnlyCollection<string> assemblies);

    ITrafficTypeQueryClause NotLike(IReadOnlyCollection<string> assemblies);
  }
}
