// Stand-in for the language engine's data of a C# context action (an engine, not rebuilt): the element of the type at
// the caret.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.Analyses.Bulbs
{
  public interface ICSharpContextActionDataProvider
  {
    /// <summary>The element of the type that holds the caret; null where there is none.</summary>
    T GetSelectedElement<T>() where T : class, ITreeNode;
  }
}
