// Stand-in for the language engine's reference made in a documentation comment.
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve
{
  public interface IDocCommentReference : IReference
  {
  }
}
