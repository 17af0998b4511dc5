/*
 * Turns property refresh requests for one or many projects into backend project updates with the
 * BuildConfiguration reason. Both overloads must run on the dispatcher thread and log the request.
 * They then pass descriptors to the interop's UpdateProjectsAsync inside logger.Catch, so an
 * exception thrown while starting the update is logged rather than propagated. The returned task
 * is not awaited.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;
using JetBrains.Util.Special;
using Platform.VisualStudio.Protocol.FrontToBack;

namespace Platform.VisualStudio.Backend.ProjectModel
{
  [SolutionComponent]
  public class VsProjectPropertiesUpdater : IProjectPropertiesUpdater
  {
    [NotNull] private readonly ILogger myLogger;
    [NotNull] private readonly IShellLocks myLocks;
    [NotNull] private readonly IVisualStudioToBackendInterop myBackendInterop;

    public VsProjectPropertiesUpdater([NotNull] ILogger logger, [NotNull] IShellLocks locks,
      [NotNull] IVisualStudioToBackendInterop visualStudioToBackendInterop)
    {
      myLogger = logger;
      myLocks = locks;
      myBackendInterop = visualStudioToBackendInterop;
    }

    public void RequestProjectPropertiesUpdate(IProject project)
    {
      // AssertAccess checks that the caller is on the dispatcher thread before any work starts.
      myLocks.Dispatcher.AssertAccess();

      myLogger.Trace("Refresh properties of project '{0}'", project);
      myLogger.Catch(() =>
      {
        myBackendInterop.UpdateProjectsAsync(new[] { project.ToProjectSearchDescriptor() }, ProjectUpdateReason.BuildConfiguration);
      });
    }

    public void RequestProjectPropertiesUpdate(IEnumerable<IProject> projects)
    {
      myLocks.Dispatcher.AssertAccess();

      myLogger.Trace("Refresh properties of projects '{0}'", projects.QuoteListIfNeeded());
      myLogger.Catch(() =>
      {
        // Select is lazy, so the projects sequence is enumerated again here, once the interop
        // loops over it, after being enumerated for the log message.
        myBackendInterop.UpdateProjectsAsync(projects.Select(project => project.ToProjectSearchDescriptor()), ProjectUpdateReason.BuildConfiguration);
      });
    }
  }
}
