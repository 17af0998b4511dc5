// Stand-in for the refactoring engine's extract of a CSS rule set's properties into a new rule (the engine is not
// rebuilt): the rule set, the range selected in it, and what its page chooses (the properties, the new rule's selector).
using System.Collections.Generic;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Css.Tree;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Refactorings.Css.Refactorings.ExtractStyle
{
  public class ExtractStyleDrivenWorkflow
  {
    public ExtractStyleDrivenWorkflow(ISolution solution, ITreeNodePointer<ICssRuleset> ruleset, DocumentRange selectionRange)
    {
      Solution = solution;
      Ruleset = ruleset;
      SelectionRange = selectionRange;
    }

    public ISolution Solution { get; }

    public IPsiServices PsiServices => Solution.GetPsiServices();

    public ITreeNodePointer<ICssRuleset> Ruleset { get; }

    public DocumentRange SelectionRange { get; }

    public IList<ITreeNodePointer<ICssPropertyStatement>> PropertyStatements { get; set; } = new List<ITreeNodePointer<ICssPropertyStatement>>();

    public string Selector { get; set; }

    /// <summary>A component of the solution.</summary>
    public T GetComponent<T>() where T : class => Solution.GetComponent<T>();
  }
}
