// Stand-in for the product's namespace that holds a type: the one its CLR name names (the namespace of the outermost
// type for a nested one). Namespaces of the same qualified name are one.
using System.Linq;

namespace JetBrains.MelbeTra.Psi
{
  public static class TypeElementNamespaceEx
  {
    public static INamespace GetContainingNamespace(this ITypeElement typeElement)
    {
      var fullName = typeElement.GetClrName().FullName.Split('+').First();
      var dot = fullName.LastIndexOf('.');
      return new Namespace(dot < 0 ? "" : fullName.Substring(0, dot));
    }

    private sealed class Namespace : INamespace
    {
      public Namespace(string qualifiedName) => QualifiedName = qualifiedName;

      public string QualifiedName { get; }

      public string ShortName => QualifiedName.Substring(QualifiedName.LastIndexOf('.') + 1);

      public bool IsRootNamespace => QualifiedName.Length == 0;

      public INamespace GetContainingNamespace() =>
        IsRootNamespace ? null : new Namespace(QualifiedName.Contains('.') ? QualifiedName.Substring(0, QualifiedName.LastIndexOf('.')) : "");

      public override bool Equals(object obj) => obj is Namespace other && other.QualifiedName == QualifiedName;

      public override int GetHashCode() => QualifiedName.GetHashCode();

      public override string ToString() => QualifiedName;
    }
  }
}
