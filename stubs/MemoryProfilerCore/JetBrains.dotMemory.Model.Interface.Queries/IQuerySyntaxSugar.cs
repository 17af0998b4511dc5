// Stand-in for the memory profiler's clauses of object queries.
using System.Collections.Generic;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Dal.Interface.Metadata;
using JetBrains.dotMemory.Model.Comparison;
using JetBrains.dotMemory.Model.Interface.Comparison;

namespace JetBrains.dotMemory.Model.Interface.Queries
{
  public interface IQuerySyntaxSugar
  {
    IQueryClause AllocatedAfterGCNumber(GCNumber gcNumber);

    IQueryClause NewObjectsSet(ComparisonInfo comparison);

    IQueryClause SurvivedObjectsSet(SurvivedObjectsOrigin origin, ComparisonInfo comparison);

    IQueryClause DeadObjectsSet(ComparisonInfo comparison);

    IQueryClause RetainedObjectsSet { get; }

    IQueryClause EventHandlersDescendants();

    IQueryClause IsNotDominated();

    IQueryProperty<IEnumerable<TypeId>> TypeId { get; }

    IQueryProperty<IReadOnlyCollection<string>> Assembly { get; }

    IQueryProperty<IReadOnlyCollection<IReadOnlyCollection<string>>> Namespace { get; }
  }
}
