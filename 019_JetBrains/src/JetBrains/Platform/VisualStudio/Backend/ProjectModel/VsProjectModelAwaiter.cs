/*
 * Lets callers await the project model, either globally by waiting until the frontend synchronizer
 * reports idle, or per project by asking the frontend to synchronize that one project file.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Parts;
using JetBrains.Collections.Viewable;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel
{
  [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
  internal class VsProjectModelAwaiter : IProjectModelAwaiter,  IHideImplementation<DefaultProjectModelAwaiter>
  {
    private readonly Lifetime myLifetime;

    [NotNull]
    private readonly IProjectModelSynchronizerFromDiskFrontToBackInterop myInterop;

    [NotNull]
    private readonly ILogger myLogger;

    public VsProjectModelAwaiter(Lifetime lifetime,
      [NotNull] IProjectModelSynchronizerFromDiskFrontToBackInterop interop,
      [NotNull] ILogger logger)
    {
      myLifetime = lifetime;
      myInterop = interop.NotNull(nameof(interop));
      myLogger = logger.NotNull(nameof(logger));
    }

    public async Task WaitForProjectModel(CancellationToken ct)
    {
      // Completes once IsIdle becomes true; the int result is ignored and only completion matters.
      var tcs = new TaskCompletionSource<int>();
      // Disposing the nested lifetime drops the IsIdle subscription and disposing the registration
      // detaches the cancel callback, so neither stays attached after the wait ends.
      using (var ltd = Lifetime.Define(myLifetime))
      using (ct.Register(() => tcs.TrySetCanceled()))
      {
        myInterop.IsIdle.WhenTrue(ltd.Lifetime, _ => tcs.TrySetResult(1));

        // Throws TaskCanceledException if the token fires first; ConfigureAwait(false) avoids
        // resuming on the caller's context.
        await tcs.Task.ConfigureAwait(false);
      }
    }

    public Task WaitForProjectModel(IProject project, CancellationToken ct)
    {
      // The reason string embeds the project file path, as in WaitFor(path), and the list holds
      // only that single file.
      return myInterop.SynchronizeProjectsAsync($"WaitFor({project.ProjectFileLocation})", new List<VirtualFileSystemPath> {project.ProjectFileLocation});
    }
  }
}
