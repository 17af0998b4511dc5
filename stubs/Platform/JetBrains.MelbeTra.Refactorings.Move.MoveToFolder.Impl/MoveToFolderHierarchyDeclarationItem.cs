// Stand-in for the refactoring engine's item of a type's declaration that a move to folder moves.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Refactorings.Move.MoveToFolder.Impl
{
  public class MoveToFolderHierarchyDeclarationItem : MoveToFolderHierarchyItem
  {
    public MoveToFolderHierarchyDeclarationItem(string name, ITreeNodePointer<IDeclaration> pointer) : base(name) => Pointer = pointer;

    public ITreeNodePointer<IDeclaration> Pointer { get; }
  }
}
