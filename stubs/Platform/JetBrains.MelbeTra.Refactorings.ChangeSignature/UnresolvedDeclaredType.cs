// Stand-in for the change signature engine's type that a new signature names and that does not resolve (the engine is
// not rebuilt): its name as written, the types of that short name that it may mean, and the one chosen.
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Refactorings.ChangeSignature
{
  public class UnresolvedDeclaredType
  {
    public UnresolvedDeclaredType(string name, IList<ITypeElement> candidates)
    {
      Name = name;
      Candidates = candidates;
      if (candidates.Count > 0)
        Resolution = candidates[0];
    }

    public string Name { get; }

    public IList<ITypeElement> Candidates { get; }

    /// <summary>The type chosen; the first candidate until another is chosen, none when there is none.</summary>
    public ITypeElement Resolution { get; set; }

    public override string ToString() => Name;
  }
}
