// Stand-in for the refactoring engine's model of the move style's page, that the IDE's view registry shows: its
// workflow, and what the view does when the page is committed.
using System;
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.Refactorings.Css.Refactorings.MoveStyle
{
  public class MoveStyleDataModel : IAutomation
  {
    public MoveStyleDataModel(MoveStyleDrivenWorkflow workflow) => Workflow = workflow;

    public MoveStyleDrivenWorkflow Workflow { get; }

    public event Action CommitAction;

    /// <summary>Commits the page: what the view does is done.</summary>
    public void Commit() => CommitAction?.Invoke();
  }
}
