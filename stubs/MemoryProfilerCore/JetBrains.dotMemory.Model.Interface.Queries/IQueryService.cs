// Stand-in for the memory profiler's object queries of a snapshot: a filter made from a clause.
using System;

namespace JetBrains.dotMemory.Model.Interface.Queries
{
  public interface IQueryService
  {
    IObjectSetGenerator Select(Func<IQuerySyntaxSugar, IQueryClause> clause);
  }
}
