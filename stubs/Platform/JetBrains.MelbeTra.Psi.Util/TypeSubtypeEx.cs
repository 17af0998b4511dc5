// Stand-in for the product's subtyping of the code model's types (the code model is an engine, not rebuilt): a type is
// a subtype of one of the same CLR name or of one that its type element's super types name; and a type's module, which
// the types of this stand-in don't carry (the predefined types are known by their names alone).
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.MelbeTra.Psi.Util
{
  public static class TypeSubtypeEx
  {
    extension(IType type)
    {
      public IPsiModule Module => null;

      public bool IsSubtypeOf(IType superType)
      {
        var name = superType?.GetClrName();
        if (type == null || name == null)
          return false;
        if (Equals(type.GetClrName(), name))
          return true;
        var seen = new HashSet<ITypeElement>();
        var pending = new Stack<ITypeElement>();
        if ((type as IDeclaredType)?.GetTypeElement() is { } element)
          pending.Push(element);
        while (pending.Count > 0)
        {
          var current = pending.Pop();
          if (!seen.Add(current))
            continue;
          if (Equals(current.GetClrName(), name))
            return true;
          foreach (var super in current.GetSuperTypeElements().Where(super => super != null))
            pending.Push(super);
        }
        return false;
      }
    }
  }
}
