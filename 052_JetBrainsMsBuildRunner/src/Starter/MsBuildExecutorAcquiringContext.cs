/*
 * Settings object describing how to start an MSBuild runner session: runner type, sync-call
 * timeout, number of parallel processes, MSBuild location and tools version, the solution's
 * configuration, platform and naming values, the projects with their global properties, logging
 * options and extra global properties. Every value is assigned once in the constructor and exposed
 * through getters with private setters. Null collections are replaced with empty ones, so readers
 * of those two properties need no null checks.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Runner.Common;

namespace JetBrains.MsBuildRunner.Starter
{
  public class MsBuildExecutorAcquiringContext : IMsBuildExecutorAcquiringContext
  {
    /// <summary>
    /// The optional arguments default to no active-configuration string, Low message importance,
    /// logging off, no console callback and UseOldBuildStorage false.
    /// </summary>
    public MsBuildExecutorAcquiringContext(
      Lifetime sessionLifetime,
      MsBuilderRunnerType msBuilderRunnerType,
      TimeSpan timoutForSyncCall,
      int parallelProcessesCount,
      [NotNull] string msBuildPath,
      [NotNull] string toolsVersion,
      string solutionConfigurationName,
      string solutionPlatformName,
      string solutionExt,
      string solutionName,
      string solutionFileName,
      string solutionPath,
      string solutionDir,
      IEnumerable<ProjectWithGlobalProperties> projectsWithGlobalProperties,
      string projectCollectionActiveConfigurationStr = null,
      MessageImportance applicableImportance = MessageImportance.Low,
      bool enableLogging = false,
      Action<string> consoleMessageCallback = null,
      bool useOldBuildStorage = false,
      Dictionary<string, string> additionalGlobalProperties = null)
    {
      MsBuilderRunnerType = msBuilderRunnerType;
      TimoutForSyncCall = timoutForSyncCall;
      ParallelProcessesCount = parallelProcessesCount;
      // NotNull on msBuildPath and toolsVersion is an annotation for static analysis; the values
      // are stored exactly as passed.
      MsBuildPath = msBuildPath;
      ToolsVersion = toolsVersion;
      SolutionConfigurationName = solutionConfigurationName;
      SolutionPlatformName = solutionPlatformName;
      SolutionExt = solutionExt;
      SolutionName = solutionName;
      SolutionFileName = solutionFileName;
      SolutionPath = solutionPath;
      SolutionDir = solutionDir;
      SessionLifetime = sessionLifetime;
      UseOldBuildStorage = useOldBuildStorage;
      // A null dictionary becomes a new empty one. A non-null dictionary is kept by reference, so
      // later changes the caller makes to it show through this property.
      AdditionalGlobalProperties = additionalGlobalProperties ?? new Dictionary<string, string>();
      ProjectCollectionActiveConfigurationStr = projectCollectionActiveConfigurationStr;
      ConsoleMessageCallback = consoleMessageCallback;
      ApplicableImportance = applicableImportance;
      EnableLogging = enableLogging;
      // A passed sequence is stored as is and not enumerated here, so a lazy query runs again each
      // time a reader enumerates it.
      ProjectsWithGlobalProperties = projectsWithGlobalProperties ?? new List<ProjectWithGlobalProperties>();
    }

    public Lifetime SessionLifetime { get; private set; }
    public MsBuilderRunnerType MsBuilderRunnerType { get; private set; }
    public TimeSpan TimoutForSyncCall { get; private set; }
    public int ParallelProcessesCount { get; private set; }
    public string MsBuildPath { get; private set; }
    public string ToolsVersion { get; private set; }
    public bool EnableLogging { get; private set; }
    /// <summary>
    /// Holds the applicableImportance argument unchanged; Low unless the caller passes another
    /// MessageImportance.
    /// </summary>
    public MessageImportance ApplicableImportance { get; private set; }
    public Action<string> ConsoleMessageCallback { get; private set; }
    public string SolutionConfigurationName { get; private set; }
    public string SolutionPlatformName { get; private set; }
    public IEnumerable<ProjectWithGlobalProperties> ProjectsWithGlobalProperties { get; private set; }
    public string SolutionExt { get; private set; }
    public string SolutionName { get; private set; }
    public string SolutionFileName { get; private set; }
    public string SolutionPath { get; private set; }
    public string SolutionDir { get; private set; }
    public string ProjectCollectionActiveConfigurationStr { get; private set; }
    public bool UseOldBuildStorage { get; private set; }
    /// <summary>
    /// Never null after construction, given the fallback in the constructor.
    /// </summary>
    public Dictionary<string, string> AdditionalGlobalProperties { get; private set; }
  }
}
