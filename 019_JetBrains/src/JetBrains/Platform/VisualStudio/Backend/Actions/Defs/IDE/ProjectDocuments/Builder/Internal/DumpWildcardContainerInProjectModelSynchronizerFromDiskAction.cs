/*
 * An internal projects-menu action that dumps the wildcard container held by
 * ProjectModelFromFileSystemHelper. It is enabled whenever the data context holds a solution, and
 * Execute starts the dump without awaiting it.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.InternalMenu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Threading;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.ProjectDocuments.Builder.Internal
{
  [Action("Dump wildcard container")]
  public class DumpWildcardContainerInProjectModelSynchronizerFromDiskAction : IExecutableAction, IInsertLast<InternalProjectsMenu>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      return solution != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solutionDescriptorBuilder = context.GetComponent<ProjectModelFromFileSystemHelper>();
      // The returned task is dropped; the helper does its work before returning an already
      // completed task, so nothing is left running afterwards.
      TaskEx.NoAwait(solutionDescriptorBuilder.DumpWildcardContainer());
    }
  }
}
