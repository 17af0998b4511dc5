// Stand-in for the coverage core's run configuration.
using System.Collections.Generic;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.Profiler.Configuration.Options;

namespace JetBrains.dotCover.Core.ProfilerLauncher
{
  public class CoverageConfiguration : ICoverageConfiguration
  {
    public ControlKind? ControlKind { get; private set; }
    public string ConnectionString { get; private set; }
    public string Executable { get; private set; }
    public string Arguments { get; private set; }
    public string WorkingDirectory { get; private set; }
    public IDictionary<string, string> CoreOptions { get; } = new SortedDictionary<string, string>();
    public string OutputPath { get; private set; }
    public string ReportType { get; private set; }

    public void SetControlKindSettings(ControlKind controlKind, string connectionString)
    {
      ControlKind = controlKind;
      ConnectionString = connectionString;
    }

    public void SetStandaloneTarget(string executable, string arguments, string workingDirectory)
    {
      Executable = executable;
      Arguments = arguments;
      WorkingDirectory = workingDirectory;
    }

    public void SetCoreOption(string name, string value) => CoreOptions[name] = value;

    public void SetOutput(string path, string reportType)
    {
      OutputPath = path;
      ReportType = reportType;
    }
  }
}
