// Stand-in for the product's symbol table of a type (the code model is an engine, not rebuilt): the members that its type
// element and their super types give, by name, those of the type before those of its bases.
using System.Collections.Generic;
using System.Linq;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Util
{
  public static class TypeSymbolTableEx
  {
    /// <summary>The module is for reading only.</summary>
    public static ISymbolTable GetSymbolTable(this IType type, IPsiModule module) =>
      new MembersTable((type as IDeclaredType)?.GetTypeElement());

    private sealed class MembersTable : ISymbolTable
    {
      private readonly ITypeElement myElement;

      public MembersTable(ITypeElement element) => myElement = element;

      public IList<ISymbolInfo> GetSymbolInfos(string name)
      {
        var result = new List<ISymbolInfo>();
        var seen = new HashSet<ITypeElement>();
        var pending = new Queue<ITypeElement>();
        if (myElement != null)
          pending.Enqueue(myElement);
        while (pending.Count > 0)
        {
          var element = pending.Dequeue();
          if (!seen.Add(element))
            continue;
          result.AddRange(element.GetMembers().Where(member => member.ShortName == name).Select(member => (ISymbolInfo) new Symbol(member)));
          foreach (var super in element.GetSuperTypeElements())
            pending.Enqueue(super);
        }
        return result;
      }
    }

    private sealed class Symbol : ISymbolInfo
    {
      private readonly IDeclaredElement myElement;

      public Symbol(IDeclaredElement element) => myElement = element;

      public IDeclaredElement GetDeclaredElement() => myElement;
    }
  }
}
