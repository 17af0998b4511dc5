// Stand-in for the language engine's walk over the references of a code model tree (the engine is not rebuilt): the
// stand-ins' trees are only nodes that know their parents, so it hands on the node given when it is a reference.
using System;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.Resolve
{
  public class RecursiveReferenceProcessor
  {
    private readonly Action<IReference> myProcessReference;

    public RecursiveReferenceProcessor(Action<IReference> processReference)
    {
      myProcessReference = processReference;
    }

    public void Process(ITreeNode node)
    {
      if (node is IReference reference)
        myProcessReference(reference);
    }
  }
}
