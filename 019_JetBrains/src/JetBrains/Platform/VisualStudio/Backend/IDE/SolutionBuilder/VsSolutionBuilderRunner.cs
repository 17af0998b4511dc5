/*
 * Runs builds through Visual Studio's own builder via the interop. ExecuteBuildRequest returns at
 * once and does the work asynchronously. That work checks dispatcher access, refuses to start if a
 * Visual Studio build is already running, shows the output window, then starts either a
 * whole-solution build or a build of the requested projects. The request's State and HasCancelled
 * properties carry the outcome back to the caller: Started on success, Cancelled on any failure to
 * start. Abort marks the request cancelled and asks the interop to stop. The runner reports itself
 * as the default, non-incremental builder without custom-target support.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.SolutionBuilder;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.Threading;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.IDE.SolutionBuilder
{
    [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
    public class VsSolutionBuilderRunner : ISolutionBuilderRunner
    {
        private readonly JetDispatcher myDispatcher;
        private readonly ILogger myLogger;
        private readonly IVsSolutionBuilderInterop mySolutionBuilderInterop;

        public IProperty<bool> IsAvailable { get; }
        public IProperty<bool> IsReady { get; set; }

        public double Priority => 0.5;

        public bool IsIncremental => false;

        public bool IsDefault()
        {
            return true;
        }

        public VsSolutionBuilderRunner(Lifetime lifetime, ILogger logger,
            IVsSolutionBuilderInterop solutionBuilderInterop, IShellLocks shellLocks)
        {
            IsAvailable = new Property<bool>(nameof(IsAvailable), true);
            IsReady = new Property<bool>(nameof(IsAvailable), true);
            myDispatcher = shellLocks.Dispatcher;
            myLogger = logger;
            mySolutionBuilderInterop = solutionBuilderInterop;
        }

        public bool CanExecuteCustomTarget => false;

        public int GetSkippedProjectsCount(SolutionBuilderRequest request) => 0;

        /// <summary>
        /// The caller gets no task back, so it must watch builderRequest.State and HasCancelled to
        /// learn whether the build started.
        /// </summary>
        public void ExecuteBuildRequest(SolutionBuilderRequest builderRequest)
        {
            // NOTE: No await so we can return
            ExecuteBuildRequestAsync(builderRequest).NoAwait();
        }

        private async Task ExecuteBuildRequestAsync(SolutionBuilderRequest builderRequest)
        {
            // This must run on the shell dispatcher thread, and AssertAccess checks that before
            // any interop call is made.
            myDispatcher.AssertAccess();

            if (builderRequest.State.Value != BuildRunState.Submitted)
                myLogger.Verbose("builderRequest.State.Value == BuildRunState.Submitted");

            // A build already running that this runner did not start cannot be tracked. The
            // request is therefore marked cancelled before the exception, so observers see that it
            // ended.
            if (await mySolutionBuilderInterop.BuildInProgress())
            {
                builderRequest.HasCancelled.Value = true;
                builderRequest.State.Value = BuildRunState.Cancelled;

                myLogger.Error("A Visual Studio build is running, but our RunningSession is missing.");
                throw new InvalidOperationException("Cannot start a build because another build is currently running. However, we're missing any information about that build.");
            }

            try
            {
                // Make sure the Output Window is visible.
                await mySolutionBuilderInterop.ActivateOutputWindow();

                // A request for all projects goes through the simple solution-level call.
                // Otherwise each requested project is turned into a search descriptor and only
                // those are built.
                if (builderRequest.BuildAllProjects)
                {
                    await mySolutionBuilderInterop.StartSimpleUpdateSolutionConfiguration(builderRequest.BuildSessionTarget, 0u, true);
                }
                else
                {
                    if (myLogger.IsTraceEnabled())
                    {
                        string projectsString =
                            string.Join(", ", builderRequest.RequestedProjects.Select(x => $"{x.Project} {x.ProjectFilePath}"));
                        myLogger.Trace("Projects for build {0}", projectsString);
                    }
                    // ToList materializes the descriptors once, before they are handed to the
                    // interop call.
                    var searchDescriptors = builderRequest.RequestedProjects.Select(x => x.Project.ToProjectSearchDescriptor())
                        .ToList();
                    await mySolutionBuilderInterop.StartUpdateProjectConfigurations(searchDescriptors,
                        builderRequest.BuildSessionTarget,
                        true.ToInt());
                }
            }
            catch (Exception ex)
            {
                // Any failure while starting lands here, including failure to activate the output
                // window. The request is marked cancelled, and the error is rethrown wrapped with
                // the rendered message and the original as its inner exception.
                builderRequest.HasCancelled.Value = true;
                builderRequest.State.Value = BuildRunState.Cancelled;

                const string message = "The build could not be started.";
                throw new InvalidOperationException($"{message} {ExceptionRenderer.RenderException(ex, null, null).Message}", ex);
            }

            // Reached only when the start calls completed without throwing. Started means the
            // build was launched, not that it has finished.
            builderRequest.State.Value = BuildRunState.Started;
        }


        /// <summary>
        /// Sets HasCancelled before telling the interop to abort, and leaves State unchanged.
        /// </summary>
        public void Abort(SolutionBuilderRequest request)
        {
            request.HasCancelled.Value = true;
            mySolutionBuilderInterop.Abort();
        }
    }
}
