/*
 * Settings computed by MsBuildExecutorFactory.GetContext and read when it builds the MSBuild
 * command line. The properties are assigned only in the constructor, but the project list stays a
 * mutable List shared with the caller. The configuration and platform names become global
 * properties. ParallelProcessesCount becomes /maxcpucount. EnableLogging and UseOldBuildStorage go
 * into the controller parameters, and the importance and runner type go into the logger
 * parameters.
 */
using System.Collections.Generic;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Runner.Common;

namespace JetBrains.MsBuildRunner.Starter
{
  public class MsBuildExecutorContext
  {
    public MsBuildExecutorContext(string baseId, string msBuildPath, string fakeProjectPath, string activeConfigurationName, string activePlatformName, int parallelProcessesCount, List<ProjectWithGlobalProperties> projectsWithGlobalProperties, bool enableLogging, MessageImportance applicableImportance, MsBuilderRunnerType msBuilderRunnerType, bool useOldBuildStorage)
    {
      BaseId = baseId;
      MsBuildPath = msBuildPath;
      FakeProjectPath = fakeProjectPath;
      ActiveConfigurationName = activeConfigurationName;
      ActivePlatformName = activePlatformName;
      ParallelProcessesCount = parallelProcessesCount;
      ProjectsWithGlobalProperties = projectsWithGlobalProperties;
      EnableLogging = enableLogging;
      ApplicableImportance = applicableImportance;
      MsBuilderRunnerType = msBuilderRunnerType;
      UseOldBuildStorage = useOldBuildStorage;
    }

    /// <summary>
    /// A fresh GUID string for each acquired executor. It reaches both the controller parameters
    /// and the logger parameters, so both sides share the same id.
    /// </summary>
    public string BaseId { get; private set; }
    public string MsBuildPath { get; private set; }
    /// <summary>
    /// Passed to MSBuild as the project file to build.
    /// </summary>
    public string FakeProjectPath { get; private set; }
    public string ActiveConfigurationName { get; private set; }
    public string ActivePlatformName { get; private set; }
    public int ParallelProcessesCount { get; private set; }
    public List<ProjectWithGlobalProperties> ProjectsWithGlobalProperties { get; private set; }
    public bool EnableLogging { get; private set; }
    public MessageImportance ApplicableImportance { get; private set; }
    public MsBuilderRunnerType MsBuilderRunnerType { get; private set; }
    public bool UseOldBuildStorage { get; private set; }
  }
}
