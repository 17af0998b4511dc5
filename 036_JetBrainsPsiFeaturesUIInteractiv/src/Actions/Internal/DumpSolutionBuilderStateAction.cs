/*
 * Two internal menu actions live here. One asks the data context for a SolutionBuilderDump and
 * writes its state through Dumper. The other is a menu group that appends four solution builder
 * actions to the end of the internal actions menu.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.Diagnostics;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services.Internal;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions.Internal
{
  [Action("Dump Solution Builder state")]
  public class DumpSolutionBuilderStateAction : IExecutableAction
  {
    /// <summary>
    /// Always returns true, so the item stays available even when no dump component can be
    /// resolved; Execute then does nothing.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solutionBuilderDump = context.TryGetComponent<SolutionBuilderDump>();
      if (solutionBuilderDump == null)
        return;
      
      // Dumper supplies the writer, and the dump component fills it through the callback.
      Dumper.DumpToNotepad(writer => solutionBuilderDump.Dump(writer));
    }
  }

  public class IntoInternalActionsMenu : IInsertLast<JetBrains.Application.UI.Actions.InternalMenu.InternalActionsMenu>
  {
    /// <summary>
    /// The constructor parameters, not its empty body, name the actions this group adds.
    /// </summary>
    public IntoInternalActionsMenu(
      DumpSolutionBuilderStateAction dumpSolutionBuilderState,
      SetAllProjectsAsDirtyForSolutionBuilderAction setAllProjectsAsDirty,
      DumpSolutionBuilderBuildStoryReasonsAction dumpSolutionBuilderBuildStoryReasonsAction,
      DumpSolutionBuilderBuildConfigurationsAction dumpSolutionBuilderBuildConfigurationsAction)
    {
    }
  }
}
