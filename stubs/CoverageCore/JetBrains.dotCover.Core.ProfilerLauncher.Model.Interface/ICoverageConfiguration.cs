// Stand-in for the coverage core's run configuration: what to start, how it is driven and where the result goes.
using JetBrains.Profiler.Configuration.Options;

namespace JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface
{
  public interface ICoverageConfiguration
  {
    void SetControlKindSettings(ControlKind controlKind, string connectionString);

    void SetStandaloneTarget(string executable, string arguments, string workingDirectory);

    void SetCoreOption(string name, string value);

    /// <summary>The file to write; reportType null for a snapshot, else the name of a report kind.</summary>
    void SetOutput(string path, string reportType);
  }
}
