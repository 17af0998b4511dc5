// Stand-in for the memory profiler's declaration of a type: its namespace and module.
namespace JetBrains.dotMemory.Model.Interface.Metadata
{
  public interface ITypeDeclaration
  {
    NamespaceName Namespace { get; }

    ModuleName Module { get; }
  }
}
