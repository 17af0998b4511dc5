// Stand-in for the unit testing framework's provider of the run settings file (.runsettings) that a test run of a
// project takes: the project file's RunSettingsFilePath when it sets one, else what the provider finds.
using System.Linq;
using System.Xml.Linq;
using JetBrains.Application.Settings;
using JetBrains.ProjectModel;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.MelbeTra.UnitTestFramework.Execution.TestRunner.RunSettings
{
  public abstract class RunSettingsFileProviderBase
  {
    protected RunSettingsFileProviderBase(ISolution solution, ISettingsStore settingsStore)
    {
      Solution = solution;
      SettingsStore = settingsStore;
    }

    protected ISolution Solution { get; }

    protected ISettingsStore SettingsStore { get; }

    /// <summary>What the test runner asks: the path of the run settings file for the project (none: the solution's)
    /// and target framework; null for none.</summary>
    public string GetRunSettingsFilePath(IProject project, TargetFrameworkId targetFrameworkId) =>
      TryGetRunSettingsFilePath(project, targetFrameworkId);

    protected abstract string TryGetRunSettingsFilePath(IProject project, TargetFrameworkId targetFrameworkId);

    /// <summary>The project file's RunSettingsFilePath property, made absolute against the project's folder; null when
    /// there is no project, no project file or no such property.</summary>
    protected string TryGetFromProjectFile(IProject project, TargetFrameworkId targetFrameworkId)
    {
      var projectFile = project?.ProjectFileLocation;
      if (projectFile == null || !projectFile.ExistsFile)
        return null;
      var value = XDocument.Load(projectFile.FullPath).Descendants().FirstOrDefault(element => element.Name.LocalName == "RunSettingsFilePath")?.Value.Trim();
      if (string.IsNullOrEmpty(value))
        return null;
      return System.IO.Path.GetFullPath(System.IO.Path.Combine(projectFile.Directory.FullPath, value));
    }
  }
}
