using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Model.Interface;
using JetBrains.dotMemory.Model.Interface.Queries;
using JetBrains.dotMemoryUnit.Client.Interface;

namespace JetBrains.dotMemoryUnit.Server
{
  internal partial class Evaluator
  {
    /// <summary>
    /// Keeps the objects allocated after the garbage collection whose number the query gives.
    /// </summary>
    private static IObjectSetReference GetObjectSetByGeneration(IObjectSetReference objectsSet, QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      var gcNumber = (GCNumber) (int) query.Argument;
      var queryService = snapshotScope.Create<IQueryService>();
      return CreateObjectSetReference(objectsSet, queryService.Select(p => p.AllocatedAfterGCNumber(gcNumber)));
    }
  }
}
