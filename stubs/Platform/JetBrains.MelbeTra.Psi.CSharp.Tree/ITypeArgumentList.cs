// Stand-in for the product's C# list of type arguments of a name: the types, and the nodes that name them.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface ITypeArgumentList : JetBrains.MelbeTra.Psi.Tree.ITreeNode
  {
    IList<IType> TypeArguments { get; }
    IList<ITypeUsage> TypeArgumentNodes { get; }
  }
}
