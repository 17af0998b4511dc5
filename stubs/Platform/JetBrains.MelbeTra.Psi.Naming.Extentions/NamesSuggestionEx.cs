// Stand-in for the language engine's helpers of a name's suggestions: the first name suggested.
using System.Linq;
using JetBrains.MelbeTra.Psi.Naming.Impl;

namespace JetBrains.MelbeTra.Psi.Naming.Extentions
{
  public static class NamesSuggestionEx
  {
    /// <summary>The first name suggested; empty when none is.</summary>
    public static string FirstName(this NamesSuggestion suggestion) => suggestion.GetRoots().FirstOrDefault() ?? "";
  }
}
