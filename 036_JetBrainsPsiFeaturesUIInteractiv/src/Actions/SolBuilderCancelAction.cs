/*
 * Cancels a build started through ISolutionBuilder, or forwards to the next handler when a default
 * build is the one running. Execute aborts the builder's RunningRequest if there is one. Otherwise
 * it forwards if IDefaultBuildingStateChecker reports a default build and shows an error if not.
 * Update enables the action only while BuildIsRunning reports a build that is not already
 * cancelling. It defers to the next handler when there is no solution, when the builder is the
 * default one, or when a default build is running.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Diagnostics;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Services.Interaction;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Src;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions
{
    [Action("SolBuilderDuo.Cancel", typeof (Resources.Strings), "CancelBuildActionText", Icon = typeof (SolBuilderDuoThemedIcons.SolBuilderDuoCancel), Id = 1266)]
    [VsOverrideAction("({5EFC7975-14BC-11CF-9B2B-00AA00573819}:890)")]
    public class SolBuilderCancelAction : IExecutableAction
    {
        public void Execute(IDataContext context, DelegateExecute nextExecute)
        {
            ISolution solution = context.GetData(ProjectModelDataConstants.SOLUTION);
            if (solution == null)
            {
                MessageBox.ShowError(Resources.Strings.ThereIsNoSolutionOpen_Text);
                return;
            }
            ISolutionBuilder builder = solution.GetComponent<ISolutionBuilder>();
            // No request of this builder is running, so the only thing left to cancel is a default
            // build handled further down the chain.
            if (builder.RunningRequest.Value == null)
            {
                if (context.GetComponent<IDefaultBuildingStateChecker>().NotNull("context.GetComponent<IDefaultBuildingStateChecker>()").DefaultBuildIsRunning())
                {
                    nextExecute();
                    return;
                }
                MessageBox.ShowError(Resources.Strings.CannotCancelABuildBecauseThereAreNo_Text);
            }
            else
            {
                builder.Abort();
            }
        }

        public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
        {
            ISolution solution = context.GetData(ProjectModelDataConstants.SOLUTION);
            if (solution == null)
            {
                return nextUpdate();
            }
            ISolutionBuilder builder = solution.GetComponent<ISolutionBuilder>();
            var session = solution.GetComponent<BuildIsRunning>();
            if (builder.IsDefault())
            {
                return nextUpdate();
            }
            // While a cancel is already in progress, the action is disabled so it cannot be
            // requested again.
            if (session.BuildIsCancelling.Value)
            {
                return false;
            }
            if (!session.BuildIsRunnning.Value)
            {
                IDefaultBuildingStateChecker defaultBuildingStateChecker = context.GetComponent<IDefaultBuildingStateChecker>().NotNull("context.GetComponent<IDefaultBuildingStateChecker>()");
                // DefaultBuildIsRunning is consulted only when the checker reports that it can
                // determine that state.
                if (defaultBuildingStateChecker.CanCheckDefaultBuildingState() && defaultBuildingStateChecker.DefaultBuildIsRunning())
                {
                    return nextUpdate();
                }
                return false;
            }
            return true;
        }
    }
}
