/*
 * Starts a build for a chosen action and, when the build ends, can launch the active run
 * configuration in run or debug mode. ExecuteBuildAction checks the selection, any build already
 * running and debug mode, then creates and executes a request on the solution's builder and
 * subscribes to its completion. The completion callback passes RunPostBuild to the dispatcher. An
 * action with no Target skips the build and goes straight to RunPostBuild with no request. If a
 * build is running, QueryActionOnCurrentBuild offers to abort it and execute the same action again
 * once it has ended.
 */
using System;
using JetBrains.Application.Environment;
using JetBrains.Application.I18n;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.RunConfig;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Services.Interaction;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources;
using JetBrains.Util;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.DataFlow;
using JetBrains.Annotations;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
    [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
    public class BuildRunnerComponent
    {
        /// <summary>
        /// Parent of the nested one-shot lifetimes below and the lifetime of the retry
        /// subscriptions, so ending it also ends any pending subscriptions.
        /// </summary>
        private readonly Lifetime myLifetime;
        private readonly ISolution mySolution;
        [NotNull] private readonly IActionManager myActionManager;
        private readonly IDebugModeChecker myDebugModeChecker;
        [NotNull] private readonly IThreading myThreading;

        public BuildRunnerComponent(Lifetime lifetime, [NotNull] IActionManager actionManager,
            IDebugModeChecker debugModeChecker, [NotNull] IThreading threading, ISolution solution)
        {
            myLifetime = lifetime;
            myActionManager = actionManager;
            myDebugModeChecker = debugModeChecker;
            myThreading = threading;
            mySolution = solution;
        }

        /// <summary>
        /// Executes build using active solution, project configurations and platform. If no project specified, the whole
        /// solution is built.
        /// </summary>
        /// <param name="actiondesc">Build action</param>
        /// <param name="selection">Projects to include</param>
        public void ExecuteBuildAction(SolBuilderBuildActions.ItemDesc actiondesc, IProject[] selection)
        {
            // An empty selection for a selection action asks the user first; answering yes goes on
            // with the empty array.
            if (actiondesc.IsSelection &&
                selection.Length == 0 &&
                !MessageBox.ShowYesNo(Strings.CannotBuildSelectionBecauseItContains_Text))
                return;
            
            var solbuilder = mySolution.GetComponent<ISolutionBuilder>();
            // A null Target marks a run/debug-only action, so the running-build and debug-mode
            // checks apply only when a build would actually start.
            if (actiondesc.Target != null && solbuilder.IsRunning())
            {
                //Another solbuilder request is running
                QueryActionOnCurrentBuild(actiondesc, solbuilder);
                return;
            }

            if (actiondesc.Target != null && myDebugModeChecker.IsInDebugMode())
            {
                MessageBox.ShowError(Strings.CannotStartABuildInDebugMode_Text);
                return;
            }
            
            // The lambda captures the manager, not the config, so ActiveConfig.Value is read when
            // the build finishes, not when it starts.
            var runConfigManager = mySolution.GetComponent<IRunConfigManager>();
            if (actiondesc.Target != null)
            {
                var session = solbuilder.CreateBuildRequest(actiondesc.Target, selection);
                solbuilder.ExecuteBuildRequest(session);

                //Run Post-Build properties once the request has finished
                var lt = Lifetime.Define(myLifetime);
                // The nested lifetime is terminated as the first step, so the subscription is
                // released as soon as the request reports completion.
                session.ContinueWith(lt.Lifetime, request =>
                {
                    lt.Terminate();

                    //Run on shell ui thread - openning as document from another thread can be a problem.
                    myThreading.Dispatcher.BeginInvoke("RunPostBuild", () =>
                    {
                        // With PostBuild None, nothing happens after the build.
                        if (actiondesc.PostBuild != SolBuilderBuildActions.ItemDesc.RunOrDebug.None)
                            RunPostBuild(session, actiondesc.PostBuild, myThreading, runConfigManager.ActiveConfig.Value, mySolution);
                    });
                });
            }
            else
            {
                if (actiondesc.PostBuild != SolBuilderBuildActions.ItemDesc.RunOrDebug.None)
                    RunPostBuild(null, actiondesc.PostBuild, myThreading, runConfigManager.ActiveConfig.Value, mySolution);
            }
        }

        /// <summary>
        /// Potentially wait for other build currently running to finish and react accordingly
        /// </summary>
        private void QueryActionOnCurrentBuild(SolBuilderBuildActions.ItemDesc actiondesc, [NotNull] ISolutionBuilder solbuilder)
        {
            // Any answer other than Yes leaves the current build running and drops this request.
            var result = MessageBox.ShowCore(
                text: Strings.CannotStartABuildBecauseAnotherBuild_Text,
                caption: Strings.SolutionBuilder_Caption,
                flags: JetBrains.Interop.WinApi.MessageBoxFlags.MB_YESNO | JetBrains.Interop.WinApi.MessageBoxFlags.MB_ICONHAND);
            if (result != JetBrains.Interop.WinApi.DialogBoxCommandId.IDYES)
                return;

            //Wait for other build to finish and then run this one
            var runningrequest = solbuilder.RunningRequest.Value;
            if (runningrequest != null)
                Retry(runningrequest);
            else
            {
                //wait for the property to receive a value
                var waitLt = Lifetime.Define(myLifetime);
                solbuilder.RunningRequest.Change.Advise_HasNew(waitLt.Lifetime, args =>
                {
                    waitLt.Terminate();
                    Retry(args.New);
                });
            }

            // Abort is called only after a continuation or a wait is in place, so the retry is
            // already subscribed when the running request ends.
            solbuilder.Abort();
            
            // Runs once r completes, whatever its outcome; it looks up the action definition by
            // actiondesc.Id and executes it through the action manager, queued on the threading
            // service.
            void Retry( SolutionBuilderRequest r)
            {
                r.ContinueWith(myLifetime, request => myThreading.Queue(myLifetime, "RetryBuild",
                    () => myActionManager.Defs.GetActionDefById(actiondesc.Id).EvaluateAndExecute(myActionManager)));
            }
        }

        /// <summary>
        /// THREADING: UI Main thread only.
        /// </summary>
        private static void RunPostBuild([CanBeNull] SolutionBuilderRequest session, SolBuilderBuildActions.ItemDesc.RunOrDebug postbuild, IThreading invocator, IRunConfig activeConfig, ISolution solution)
        {
            //check that the build completed successfully
            if (session != null && session.HasErrors.Value)
            {
                // Errors are checked before cancellation and either one stops the run; a null
                // session, from a target-less action, skips both checks.
                MessageBox.ShowError(Strings.BuildHasFailedTheStartupProjectWill_Text);
                return;
            }
            if (session != null && session.HasCancelled.Value)
            {
                MessageBox.ShowError(Strings.BuildWasCancelledTheStartupProjectWill_Text);
                return;
            }

            // Without a shell instance, the method returns without showing anything.
            if (!Shell.HasInstance)
                return;
            
            //Queue, to potentially let menus close in case of Run after complete build, and to function after menu-less invocation such as 
            //in the case of PostBuildAction triggering via automation command.
            invocator.ReentrancyGuard.ExecuteOrQueue("RunPostBuild", () =>
            {
                // Any value of postbuild other than Run or Debug throws in the default branch, and
                // the catch below turns that into the same error box as a failed start.
                try
                {
                    switch (postbuild)
                    {
                        case SolBuilderBuildActions.ItemDesc.RunOrDebug.Run:
                            // Run and Debug differ only in the execution provider taken from the
                            // solution's factory.
                            activeConfig.Execute(new RunConfigContext
                            {
                                Solution = solution,
                                ExecutionProvider = solution.GetComponent<IExecutionProviderFactory>().GetRunExecutionProvider()
                            });
                            break;

                        case SolBuilderBuildActions.ItemDesc.RunOrDebug.Debug:
                            activeConfig.Execute(new RunConfigContext
                            {
                                Solution = solution,
                                ExecutionProvider = solution.GetComponent<IExecutionProviderFactory>().GetDebugExecutionProvider()
                            });
                            break;

                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                catch (Exception exception)
                {
                    // The rendered exception message is marked non-localizable and shown with the
                    // run-startup caption.
                    MessageBox.ShowError(Strings.CouldNotStartTheProjectOutputNN__Text.Format(ExceptionRenderer.RenderException(exception).Message.NON_LOCALIZABLE())
                        , Strings.RunStartupProject_Caption);
                }
            });
        }
    }
}
