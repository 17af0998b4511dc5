// Stand-in for the memory unit-testing framework's kinds of query: what a query expression selects or filters by.
namespace JetBrains.dotMemoryUnit.Client.Interface
{
  public enum ExpressionType
  {
    AllObjects,
    Comparison,
    Traffic,
    NewObjects,
    SurvivedObjects,
    DeadObjects,
    TypeIs,
    TypeOf,
    TypeLike,
    InterfaceIs,
    InterfaceOf,
    InterfaceLike,
    NamespaceLike,
    AssemblyLike,
    AllocatedAfterGC,
    RetainedObjects,
    EventHandlerAutoInspection,
    DominatedByReferences
  }
}
