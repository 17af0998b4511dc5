/*
 * Internal actions that rebuild project descriptors from disk, push them into the project model,
 * and report timings or failure in a message box; a third action dumps the wildcard container.
 * Both public update methods delegate to one private pipeline and differ only in the project
 * filter and log path. The pipeline chains continuations: build descriptors, start one
 * create-or-update task per descriptor and wait for all, update project references once, then
 * report. A shared stopwatch is restarted after the first stage, so the two reported durations do
 * not overlap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Lifetimes;
using Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;
using Platform.VisualStudio.Protocol.FrontToBack;
using Platform.VisualStudio.Protocol.FrontToBack.Internal;
using JetBrains.Application.Diagnostics;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Naming.Weak;
using JetBrains.ProjectModel.ProjectsCommon;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.ProjectsHost.Impl;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;

namespace Platform.VisualStudio.Backend.Internal
{
  [SolutionComponent]
  internal class VisualStudioToBackendInternalActionsInterop : IVisualStudioToBackendInternalActionsInterop
  {
    /// <summary>
    /// Lifetime passed to each descriptor build request.
    /// </summary>
    private readonly Lifetime myLifetime;
    private readonly IProjectModelDescriptorBuilderFromDisk myDescriptorBuilderFromDisk;
    private readonly IVisualStudioToBackendInterop myVisualStudioToBackendInterop;

    public VisualStudioToBackendInternalActionsInterop(Lifetime lifetime,
      IProjectModelDescriptorBuilderFromDisk descriptorBuilderFromDisk, IVisualStudioToBackendInterop visualStudioToBackendInterop)
    {
      myLifetime = lifetime;
      myDescriptorBuilderFromDisk = descriptorBuilderFromDisk;
      myVisualStudioToBackendInterop = visualStudioToBackendInterop;
    }

    /// <summary>
    /// Stages run in order: build descriptors from disk, create or update each project, then
    /// refresh project references. The returned task completes when the final report is shown.
    /// </summary>
    private Task UpdateProjectsAsync(ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform, [CanBeNull] JetHashSet<FileSystemPath> projectFileSystemPaths, [CanBeNull] FileSystemPath logFilePath)
    {
      // Measures the descriptor build first; it is restarted afterwards to time the project model
      // update separately.
      var stopwatch = new Stopwatch();
      stopwatch.Start();

      // With a path set, only marks whose location is in the set, or solution folders, pass the
      // filter; without one, no filter is given. An empty Guid set is always passed.
      return myDescriptorBuilderFromDisk.RequestBuildDescriptorsAsync(myLifetime, new BuildDescriptorsRequest(
        solutionConfigurationAndPlatform, JetHashSet<Guid>.Empty, projectFileSystemPaths != null
          ? (Func<IProjectMark, bool>) (mark => projectFileSystemPaths.Contains(mark.Location) || mark.IsSolutionFolder())
          : null,
        logFilePath))
        .ContinueWith(t =>
        {
          var buildDescriptorsMs = stopwatch.ElapsedMilliseconds;
          stopwatch.Restart();

          // Keyed by descriptor, so a repeated descriptor keeps only its last task.
          var unrescheduledTasks = new Dictionary<IProjectDescriptor, Task<IProject>>();
          foreach (var (id, _) in t.Result.ProjectDescriptors)
          {
            var projectDescriptor = id;
            var createOrUpdateTask = myVisualStudioToBackendInterop.UpdateOrCreateProjectAsync(projectDescriptor, UpdateFlags.DefaultFlags);
            unrescheduledTasks[projectDescriptor] = createOrUpdateTask;
          }

          // ContinueWith runs even when a project task faults, so failures are checked later in
          // the t3 continuation rather than skipping the reference update.
          return Task.WhenAll(unrescheduledTasks.Values)
            .ContinueWith(t2 =>
            {
              // Not including project references into creation/update tasks to avoid ambiguous warnings
              var refs = t.Result.ProjectDescriptors
                .Where(pair => pair.First != null)
                .Select(pair => Pair.Of(pair.First.ToProjectSearchDescriptor(), pair.Second.ProjectReferences)).ToList();
              // A failed project update, or a failure rethrown into the reference update task, is
              // reported instead of the completion message.
              return myVisualStudioToBackendInterop.UpdateProjectReferencesAsync(refs, rethrowExceptions: true)
                .ContinueWith(
                  t3 =>
                  {
                    // Project update failure takes precedence: when t2 faulted, its base exception
                    // message is shown; otherwise the message comes from the reference update.
                    if (t2.IsFaulted || t3.IsFaulted)
                    {
                      MessageBox.ShowExclamation($"Updating the project model failed: {(t2.Exception ?? t3.Exception)?.GetBaseException().Message}");
                      return;
                    }

                    // Covers project creation or update plus the reference update, measured since
                    // the restart.
                    var updatePmMs = stopwatch.ElapsedMilliseconds;

                    // Durations are converted from milliseconds with two decimals, for example
                    // 1500 ms becomes 1.50sec.
                    var finishMessage = $"Update completed. {t.Result.ProjectDescriptors.Count} descriptors built is {buildDescriptorsMs / 1000.0:F}sec, Project model updated in {updatePmMs / 1000.0:F}sec";
                    if (logFilePath != null) finishMessage += $"\r\nLogs written to: {logFilePath.FullPath}";

                    MessageBox.ShowExclamation(finishMessage);
                  });
            }).Unwrap();
        }).Unwrap();
    }

    /// <summary>
    /// No path filter and no log file, so descriptors are requested without filtering.
    /// </summary>
    public Task UpdateProjectModelFromFileSystemAsync(ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform)
    {
      return UpdateProjectsAsync(solutionConfigurationAndPlatform, null, null);
    }

    public Task ReloadProjectsFromFileSystemAndCollectLogsAsync(ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform, JetHashSet<FileSystemPath> projectFilePaths, FileSystemPath logFilePath)
    {
      return UpdateProjectsAsync(solutionConfigurationAndPlatform, projectFilePaths, logFilePath);
    }

    /// <summary>
    /// Completes synchronously in both branches; it shows an info message when no solution loader
    /// args are set.
    /// </summary>
    public Task DumpWildcardContainer()
    {
      var args = myDescriptorBuilderFromDisk.SolutionLoaderArgs.Value;
      if (args == null)
      {
        MessageBox.ShowInfo("No Solution Loader Args");
        return Task.CompletedTask;
      }

      Dumper.DumpToNotepad(writer => args.WildcardContainer.Dump(writer));
      return Task.CompletedTask;
    }
  }
}
