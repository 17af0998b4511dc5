// Stand-in for the product's namespace of .NET code: its qualified name and the namespace that holds it.
namespace JetBrains.MelbeTra.Psi
{
  public interface INamespace : IDeclaredElement
  {
    /// <summary>Empty for the root namespace.</summary>
    string QualifiedName { get; }

    bool IsRootNamespace { get; }

    /// <summary>Null for the root namespace.</summary>
    INamespace GetContainingNamespace();
  }
}
