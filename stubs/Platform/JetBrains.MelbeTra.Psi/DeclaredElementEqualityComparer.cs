// Stand-in for the product's comparers of declared elements that tell the same element in other instances: by kind
// and name (the qualified name of a namespace, the CLR name of a type), by instance for other elements.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi
{
  public class DeclaredElementEqualityComparer : IEqualityComparer<IDeclaredElement>, IEqualityComparer<ITypeElement>, IEqualityComparer<INamespace>
  {
    public static readonly DeclaredElementEqualityComparer ElementComparer = new DeclaredElementEqualityComparer();

    public static readonly DeclaredElementEqualityComparer TypeElementComparer = ElementComparer;

    public static readonly DeclaredElementEqualityComparer MemberComparer = ElementComparer;

    private static object Key(IDeclaredElement element) =>
      element is ITypeElement typeElement ? (object) ("T:" + typeElement.GetClrName().FullName)
      : element is INamespace ns ? "N:" + ns.QualifiedName
      : element;

    public bool Equals(IDeclaredElement x, IDeclaredElement y) => ReferenceEquals(x, y) || x != null && y != null && Equals(Key(x), Key(y));

    public int GetHashCode(IDeclaredElement element) => element == null ? 0 : Key(element).GetHashCode();

    public bool Equals(ITypeElement x, ITypeElement y) => Equals((IDeclaredElement) x, y);

    public int GetHashCode(ITypeElement element) => GetHashCode((IDeclaredElement) element);

    public bool Equals(INamespace x, INamespace y) => Equals((IDeclaredElement) x, y);

    public int GetHashCode(INamespace element) => GetHashCode((IDeclaredElement) element);
  }
}
