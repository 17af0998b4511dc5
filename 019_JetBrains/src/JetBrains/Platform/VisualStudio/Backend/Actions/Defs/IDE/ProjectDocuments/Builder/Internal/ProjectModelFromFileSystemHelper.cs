/*
 * Rebuilds project descriptors from disk and applies them to the backend project model, timing
 * both stages. The two public update methods share UpdateProjectsAsync: one rebuilds every
 * project, the other only listed project files and writes a log. The chain runs in order: request
 * descriptors, update or create every project concurrently, wait for all of them, update
 * references for complete descriptor pairs, then report counts and timings in a message box.
 * DumpWildcardContainer separately shows the wildcard container from the builder's current
 * solution loader args.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.Diagnostics;
using JetBrains.Application.I18n;
using JetBrains.Application.Parts;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.ProjectModel.Update;
using JetBrains.Annotations;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.ProjectDocuments.Builder.Internal;

[SolutionInstanceComponent(Instantiation.DemandAnyThreadUnsafe)]
public class ProjectModelFromFileSystemHelper(
  Lifetime lifetime,
  IProjectModelDescriptorBuilderFromDisk descriptorBuilderFromDisk,
  IVisualStudioToBackendInterop visualStudioToBackendInterop)
{
  /// <summary>
  /// With no solution loader args it shows an info box instead; either way the work runs
  /// synchronously and an already completed task is returned.
  /// </summary>
  public Task DumpWildcardContainer()
  {
    var solutionLoaderArgs = descriptorBuilderFromDisk.SolutionLoaderArgs.Value;
    if (solutionLoaderArgs == null)
    {
      MessageBox.ShowInfo("No Solution Loader Args".NON_LOCALIZABLE());
      return Task.CompletedTask;
    }
    Dumper.DumpToNotepad(writer => solutionLoaderArgs.WildcardContainer.Dump(writer));
    return Task.CompletedTask;
  }

  /// <summary>
  /// Null paths and null log path mean no filter predicate, so every project mark is rebuilt and no
  /// log is written.
  /// </summary>
  public Task UpdateProjectModelFromFileSystemAsync(ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform)
  {
    return UpdateProjectsAsync(solutionConfigurationAndPlatform, null, null);
  }

  /// <summary>
  /// Rebuilds only the marks the filter keeps and writes build logs to logFilePath, which appears
  /// in the final message.
  /// </summary>
  public Task ReloadProjectsFromFileSystemAndCollectLogsAsync(ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform, JetHashSet<VirtualFileSystemPath> projectFilePaths, FileSystemPath logFilePath)
  {
    return UpdateProjectsAsync(solutionConfigurationAndPlatform, projectFilePaths, logFilePath);
  }

  private Task UpdateProjectsAsync(ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform, [CanBeNull] JetHashSet<VirtualFileSystemPath> projectFileSystemPaths, [CanBeNull] FileSystemPath logFilePath )
  {
    // Assigned inside the continuations below and read in the last one, which runs after both are
    // set.
    long buildDescriptorsMs;
    long updatePmMs;
    var stopwatch = new Stopwatch();
    stopwatch.Start();

    // Null keeps every mark. When paths are given, a mark passes if its location is listed or it
    // is a solution folder; with paths {A.csproj}, mark A.csproj and any solution folder pass,
    // B.csproj does not.
    Func<IProjectMark, bool> predicate = null;
    if (projectFileSystemPaths != null)
      predicate = mark =>
      {
        if (projectFileSystemPaths.Contains(mark.Location))
          return true;
        if (mark.IsSolutionFolder)
          return true;
        return false;
      };
    return descriptorBuilderFromDisk
      .RequestBuildDescriptorsAsync(lifetime, new BuildDescriptorsRequest(solutionConfigurationAndPlatform, JetHashSet<Guid>.Empty, predicate, logFilePath))
      .ContinueWith(t =>
      {
        // Stop then Start resumes without a reset, so the later reading counts from the first
        // Start: build 2000 ms plus update 3000 ms gives updatePmMs near 5000.
        buildDescriptorsMs = stopwatch.ElapsedMilliseconds;
        stopwatch.Stop();

        stopwatch.Start();
        // Keyed by descriptor, so a repeated descriptor keeps only its last task.
        var tasks = new Dictionary<IProjectDescriptor, Task<IProjectSearchDescriptor>>();
        // Reading t.Result rethrows a build failure, which faults this continuation and, through
        // Unwrap, the returned task.
        foreach (var (projectPropertiesDescriptor, projectReferencesDescriptor) in t.Result.ProjectDescriptors)
        {
          var projectDescriptor = projectPropertiesDescriptor;
          var task = visualStudioToBackendInterop.UpdateOrCreateProjectAsync(
            projectDescriptor, 
            UpdateFlags.UpdateOutputPropertiesAndReferences
            | UpdateFlags.UpdateExcludeFromProject
            | UpdateFlags.UpdateCheckProjectKind);
          tasks[projectDescriptor] = task;
        }

        // GetResult rethrows the first project update failure, so references are updated only
        // after every project update succeeded.
        return Task.WhenAll(tasks.Values).ContinueWith(projectsTask =>
        {
          projectsTask.GetAwaiter().GetResult();
          // Only pairs with both a properties and a references descriptor supply references.
          var projectsWithReferences = t.Result.ProjectDescriptors
            .Where(pair => pair.First != null && pair.Second != null)
            .Select(pair =>
              Pair.Of(pair.First.ToProjectSearchDescriptor(), pair.Second.ProjectReferences)).ToList();

          return visualStudioToBackendInterop
            .UpdateProjectReferencesAsync(projectsWithReferences, true)
            .ContinueWith(referencesTask =>
            {
              referencesTask.GetAwaiter().GetResult();
              updatePmMs = stopwatch.ElapsedMilliseconds;
              // Dividing by 1000.0 gives seconds as a double, and F prints two decimals, so 1534
              // ms shows as 1.53sec.
              var text = $"Update completed. {t.Result.ProjectDescriptors.Count} descriptors built is {buildDescriptorsMs/1000.0:F}sec, Project model updated in {updatePmMs/1000.0:F}sec";
              if (logFilePath != null)
                text += $"\r\nLogs written to: {logFilePath.FullPath}";
              MessageBox.ShowExclamation(text.TODO());
            });
        }).Unwrap();
      }).Unwrap();
  }
}
