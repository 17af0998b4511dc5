/*
 * Two project-scoped internal actions read the current project from the data context and stay
 * disabled when there is none. Each passes a search descriptor of that project to
 * IBackendToVisualStudioInternalSolutionActionsInterop: one forces a reference update, and the
 * other dumps the references the interop reports.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.Actions.Internal;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.ProjectModel
{
    [Action("Force Update Project References")]
    public class ForceUpdateProjectReferences : IExecutableAction
    {
        /// <summary>
        /// Enabled only when the context carries a project. The presentation is not changed.
        /// </summary>
        public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
        {
            var project = context.GetData(ProjectModelDataConstants.PROJECT);

            return project != null;
        }


        public void Execute(IDataContext context, DelegateExecute nextExecute)
        {
            var project = context.GetData(ProjectModelDataConstants.PROJECT);
            // Repeats the check from Update, so running without a project does nothing instead of
            // dereferencing null.
            if (project == null)
                return;

            var vsProjectReferencesAction = context.GetComponent<IBackendToVisualStudioInternalSolutionActionsInterop>();
            // The interop receives the descriptor built by ToProjectSearchDescriptor, not the
            // project object itself.
            vsProjectReferencesAction.ForceUpdateProjectReferences(project.ToProjectSearchDescriptor());
        }
    }

    [Action("ShowReferencesGivenByVS", "Show VS References given to project", Id = 2549)]
    public class ShowReferencesGivenByVs : IExecutableAction
    {
        /// <summary>
        /// Same rule as ForceUpdateProjectReferences.Update, written as an early false return.
        /// </summary>
        public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
        {
            if (context.GetData(ProjectModelDataConstants.PROJECT) == null)
            {
                return false;
            }

            return true;
        }


        public void Execute(IDataContext context, DelegateExecute nextExecute)
        {
            var project = context.GetData(ProjectModelDataConstants.PROJECT);
            if (project == null)
                return;

            var vsProjectReferencesAction = context.GetComponent<IBackendToVisualStudioInternalSolutionActionsInterop>();
            // Asks the interop to dump the references for the project this descriptor identifies.
            vsProjectReferencesAction.DumpReferencesGivenByVs(project.ToProjectSearchDescriptor());
        }
    }

}
