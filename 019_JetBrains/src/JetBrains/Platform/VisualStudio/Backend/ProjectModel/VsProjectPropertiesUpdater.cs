/*
 * Forwards project property refresh requests to the frontend interop as project search descriptors
 * with reason REQUEST. Both overloads must run on the dispatcher thread, trace the request, and
 * log instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;
using JetBrains.Util.Special;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel
{
  [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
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
      // Fails the assertion when called off the dispatcher thread.
      myLocks.Dispatcher.AssertAccess();
      myLogger.Trace("Refresh properties of project '{0}'", project);

      myLogger.Catch(() =>
      {
        // Whatever the call returns is not awaited here, so Catch only logs exceptions thrown
        // synchronously.
        myBackendInterop.UpdateProjectsAsync(new[] {project.ToProjectSearchDescriptor()}, ProjectUpdateReason.REQUEST);
      });
    }

    public void RequestProjectPropertiesUpdate(IEnumerable<IProject> projects)
    {
      myLocks.Dispatcher.AssertAccess();
      myLogger.Trace("Refresh properties of projects '{0}'", projects.QuoteListIfNeeded());

      myLogger.Catch(() =>
      {
        // Select is lazy, so descriptors are built as the interop enumerates the sequence; the
        // projects sequence was already enumerated once by the trace above.
        myBackendInterop.UpdateProjectsAsync(projects.Select(project => project.ToProjectSearchDescriptor()),
          ProjectUpdateReason.REQUEST);
      });
    }
  }
}
