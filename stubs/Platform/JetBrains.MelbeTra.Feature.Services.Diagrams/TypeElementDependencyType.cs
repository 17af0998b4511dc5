// Stand-in for the product's kinds of a dependency between two types in a type dependency diagram.
namespace JetBrains.MelbeTra.Feature.Services.Diagrams
{
  public enum TypeElementDependencyType
  {
    Inheritance,
    Aggregation,
    Injection,
    ReturnType,
    Usages
  }
}
