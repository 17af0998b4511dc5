// Stand-in for the refactoring engine's way to move CSS rules to a kind of file (a solution component of the engine):
// whether it moves the rules, to which files, which file it offers, and whether it can add an import of the target.
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi.Css.Tree;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Refactorings.Css.Refactorings.MoveStyle.RefactoringActions
{
  public interface IMoveStyleRefactoringAction
  {
    bool SupportImportDerictive { get; }

    bool CanMove(ICollection<ITreeNodePointer<ICssRule>> declarations);

    bool CanMoveTo(ICollection<ITreeNodePointer<ICssRule>> declarations, IProjectFile targetFile);

    /// <summary>The file the rules are best moved to; null for none.</summary>
    string OfferTargetFile(ICollection<ITreeNodePointer<ICssRule>> declarations);

    /// <summary>The file offered when no other is; null for none.</summary>
    string OfferDefaultTargetFile(ICollection<ITreeNodePointer<ICssRule>> declarations);
  }
}
