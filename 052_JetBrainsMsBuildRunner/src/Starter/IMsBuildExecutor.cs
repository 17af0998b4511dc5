/*
 * Defines how build requests reach an MSBuild runner and which settings are used to obtain one.
 * IMsBuildExecutor runs a request either asynchronously, delivering the result to a callback, or
 * synchronously, returning it. IMsBuildExecutorAcquiringContext bundles the session lifetime,
 * runner type, sync-call timeout, parallel process count, MSBuild path and tools version. It also
 * carries the logging and importance settings, the console callback, solution names and paths, and
 * the global properties.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder;
using JetBrains.MsBuildRunner.Runner.Common;

namespace JetBrains.MsBuildRunner.Starter
{
  public interface IMsBuildExecutor
  {
    /// <summary>
    /// Both arguments are annotated never null; the result is handed to callback instead of being
    /// returned.
    /// </summary>
    void ExecuteAsync([NotNull] IBuildRequest request, [NotNull] Action<IBuildResult> callback);

    IBuildResult Execute([NotNull] IBuildRequest request);
  }
  
  public interface IMsBuildExecutorAcquiringContext
  {
    Lifetime SessionLifetime { get; }
    MsBuilderRunnerType MsBuilderRunnerType { get; }
    TimeSpan TimoutForSyncCall { get; }
    int ParallelProcessesCount { get; }
    string MsBuildPath { get; }
    string ToolsVersion { get; }
    bool EnableLogging { get; }
    MessageImportance ApplicableImportance { get; }
    Action<string> ConsoleMessageCallback { get; }
    string SolutionConfigurationName { get; }
    string SolutionPlatformName { get; }
    IEnumerable<ProjectWithGlobalProperties> ProjectsWithGlobalProperties { get; }
    string SolutionExt { get; }
    string SolutionName { get; }
    string SolutionFileName { get; }
    string SolutionPath { get; }
    string SolutionDir { get; }
    string ProjectCollectionActiveConfigurationStr { get; }
    bool UseOldBuildStorage { get; }
    Dictionary<string, string> AdditionalGlobalProperties { get;  }
  }
}
