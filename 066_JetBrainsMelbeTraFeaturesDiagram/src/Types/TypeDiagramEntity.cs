/*
 * An enum-like set of named instances for the dependency kinds on the type diagram: usage,
 * aggregation and inheritance.
 */
using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  public class TypeDiagramEntity : EnumPattern
  {
    public static TypeDiagramEntity UsageDependency = new TypeDiagramEntity("UsageDependency");
    //агрегирование классов
    public static TypeDiagramEntity AggregationDependency = new TypeDiagramEntity("AggregationDependency");
    public static TypeDiagramEntity InheritanceDependency = new TypeDiagramEntity("InheritanceDependency");
    
    public TypeDiagramEntity([NotNull]string name) : base(name) {}
  }
}
