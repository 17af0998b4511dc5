// Stand-in for the product's facts of a type's place in the type hierarchy: whether it is System.Object, and all its
// super types, direct or not (each once).
using System.Collections.Generic;
using System.Linq;
using JetBrains.MelbeTra.Psi.Util;

namespace JetBrains.MelbeTra.Psi
{
  public static class TypeElementHierarchyEx
  {
    public static bool IsObjectClass(this ITypeElement typeElement) => typeElement.GetClrName().FullName == "System.Object";

    /// <summary>The arguments, if any, are for reading only.</summary>
    public static IDeclaredType[] GetAllSuperTypes(this ITypeElement typeElement, object substitution, object module)
    {
      var result = new List<IDeclaredType>();
      var seen = new HashSet<ITypeElement>(DeclaredElementEqualityComparer.TypeElementComparer) {typeElement};
      var queue = new Queue<ITypeElement>(new[] {typeElement});
      while (queue.Count > 0)
        foreach (var superType in queue.Dequeue().GetSuperTypes())
          if (superType.GetTypeElement() is ITypeElement superElement && seen.Add(superElement))
          {
            result.Add(superType);
            queue.Enqueue(superElement);
          }
      return result.ToArray();
    }
  }
}
