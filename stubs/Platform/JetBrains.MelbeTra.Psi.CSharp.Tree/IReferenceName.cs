// Stand-in for the product's C# name that refers to a type or namespace.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface IReferenceName : ITreeNode
  {
    /// <summary>The name before the last dot; null for none.</summary>
    IReferenceName Qualifier { get; }

    /// <summary>The whole name with its qualifiers, without type arguments.</summary>
    string QualifiedName { get; }

    string ShortName { get; }

    /// <summary>The type arguments in angle brackets; null for none.</summary>
    ITypeArgumentList TypeArgumentList { get; }
  }
}
