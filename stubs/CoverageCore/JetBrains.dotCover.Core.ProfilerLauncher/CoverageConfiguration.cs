// Stand-in for the coverage core's run configuration; one that the configurator accepted holds the profiler's
// configuration it was made from, and its target.
using System.Collections.Generic;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Workspace.Contract.Filtering;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Configuration.Options;
using JetBrains.Profiler.Windows.Argument;

namespace JetBrains.dotCover.Core.ProfilerLauncher
{
  public class CoverageConfiguration : ICoverageConfiguration
  {
    public CoverageConfiguration()
    {
    }

    /// <summary>Made from the profiler's configuration in the common context.</summary>
    public CoverageConfiguration(ProfileConfiguration profileConfiguration) : this(profileConfiguration, ConfigurationContext.Common)
    {
    }

    public CoverageConfiguration(ProfileConfiguration profileConfiguration, ConfigurationContext context)
    {
      ProfileConfiguration = profileConfiguration;
      Context = context;
      if (profileConfiguration.Argument is StandaloneArgument argument)
        SetStandaloneTarget(argument.FileName, argument.Arguments, argument.WorkingDirectory);
    }

    /// <summary>The profiler's configuration this one was made from; null for one made empty, until Configuration is
    /// filled in.</summary>
    public ProfileConfiguration ProfileConfiguration { get; private set; }

    /// <summary>The profiler's configuration to run: the one this was made from, or a new one for the caller to fill in
    /// (its target, say).</summary>
    public ProfileConfiguration Configuration => ProfileConfiguration ??= new ProfileConfiguration();

    /// <summary>True while the configuration has no target to run, so that the user has to give one.</summary>
    public bool RequiresExplicitConfiguration => ProfileConfiguration?.Argument == null && Executable == null;
    public ConfigurationContext Context { get; }
    public bool UseNGenImages { get; private set; }
    public CoverageFilterSet Filters { get; private set; }
    public AttributeFilterSet AttributeFilters { get; private set; }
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

    public void SetUseNGenImages(bool useNGenImages) => UseNGenImages = useNGenImages;

    public void SetFilters(CoverageFilterSet filters) => Filters = filters;

    public void SetAttributeFilters(AttributeFilterSet filters) => AttributeFilters = filters;
  }
}
