// Stand-in for the refactoring engine's move of CSS rules to another file (the engine is not rebuilt): the rules, and
// what its page chooses (the target file, the import of it, the way to move them).
using System.Collections.Generic;
using JetBrains.Application.Components;
using JetBrains.Application.UI.Components;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Css.Tree;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Refactorings.Css.Refactorings.MoveStyle.RefactoringActions;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Refactorings.Css.Refactorings.MoveStyle
{
  public class MoveStyleDrivenWorkflow
  {
    public MoveStyleDrivenWorkflow(ISolution solution, ILazy<IUIApplication> environment, ICollection<ITreeNodePointer<ICssRule>> declarations)
    {
      Solution = solution;
      Environment = environment;
      Declarations = declarations;
    }

    public ISolution Solution { get; }

    public ILazy<IUIApplication> Environment { get; }

    public string Title => "Move &Style";

    public IPsiServices PsiServices => Solution.GetPsiServices();

    public ICollection<ITreeNodePointer<ICssRule>> Declarations { get; }

    public IProjectFile TargetFile { get; set; }

    public bool InsertImportDirective { get; set; }

    public IMoveStyleRefactoringAction Action { get; set; }

    /// <summary>A component of the solution.</summary>
    public T GetComponent<T>() where T : class => Solution.GetComponent<T>();
  }
}
