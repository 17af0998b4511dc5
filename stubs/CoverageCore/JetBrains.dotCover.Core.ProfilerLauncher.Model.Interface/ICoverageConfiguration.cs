// Stand-in for the coverage core's run configuration: what to start, how it is driven, where the result goes, and the
// filters of the code it covers.
using JetBrains.dotCover.Workspace.Contract.Filtering;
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

    void SetUseNGenImages(bool useNGenImages);

    void SetFilters(CoverageFilterSet filters);

    void SetAttributeFilters(AttributeFilterSet filters);

    /// <summary>True when the configuration can't run before the user completes it.</summary>
    bool RequiresExplicitConfiguration { get; }
  }
}
