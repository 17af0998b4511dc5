/*
 * Two C++ diagnostic actions, both placed last in VisualStudioIntoInternalProjectsMenu, call the
 * solution actions interop. They differ in what enables them and in how they handle a missing
 * interop.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.Actions.Internal;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.ProjectModel.VisualC
{
    /// <summary>
    /// Needs no project or solution in the context, only the interop.
    /// </summary>
    [Action("Dump C++ project contexts")]
    public class DumpCppProjectContextsAction : IExecutableAction, IInsertLast<VisualStudioIntoInternalProjectsMenu>
    {
        public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
        {
            // Enabled only when the interop resolves, which is why Execute can call GetComponent
            // without a check.
            return context.TryGetComponent<IBackendToVisualStudioInternalSolutionActionsInterop>() != null;
        }

        public void Execute(IDataContext context, DelegateExecute nextExecute)
        {
            var vsInterop = context.GetComponent<IBackendToVisualStudioInternalSolutionActionsInterop>();
            vsInterop.DumpCppProjectContexts();
        }
    }

    [Action("Dump C++ Project VCConfiguration2")]
    public class DumpCppProjectVCConfiguration2Action : IExecutableAction, IInsertLast<VisualStudioIntoInternalProjectsMenu>
    {
        public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
        {
            // Enablement depends on a solution being in the context, not on whether the interop is
            // present.
            return context.GetData(ProjectModelDataConstants.SOLUTION) != null;
        }

        public void Execute(IDataContext context, DelegateExecute nextExecute)
        {
            var vsInterop = context.TryGetComponent<IBackendToVisualStudioInternalSolutionActionsInterop>();
            // If the interop is missing, TryGetComponent gives null and the conditional call does
            // nothing.
            vsInterop?.DumpCppProjectVCConfiguration2();
        }
    }
}
