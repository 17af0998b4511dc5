// Stand-in for the XAML language engine's object element of a XAML tree (an engine, not rebuilt).
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.Xaml.Tree
{
  public interface IXamlObjectElement : ITreeNode
  {
    /// <summary>The type of the object the element makes; null when it is not resolved.</summary>
    IDeclaredType Type { get; }
  }
}
