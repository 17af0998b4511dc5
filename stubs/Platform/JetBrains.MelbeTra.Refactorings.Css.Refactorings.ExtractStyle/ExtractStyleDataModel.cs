// Stand-in for the refactoring engine's model of the CSS extract style's page, that the IDE's view registry shows: its
// workflow, the shell's locks, and what the view does when the page is committed.
using System;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.Refactorings.Css.Refactorings.ExtractStyle
{
  public class ExtractStyleDataModel : IAutomation
  {
    public ExtractStyleDataModel(ExtractStyleDrivenWorkflow workflow, IShellLocks shellLocks)
    {
      Workflow = workflow;
      ShellLocks = shellLocks;
    }

    public ExtractStyleDrivenWorkflow Workflow { get; }

    public IShellLocks ShellLocks { get; }

    public event Action CommitAction;

    /// <summary>Commits the page: what the view does is done.</summary>
    public void Commit() => CommitAction?.Invoke();
  }
}
