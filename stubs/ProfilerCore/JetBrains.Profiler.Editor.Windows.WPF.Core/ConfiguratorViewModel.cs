// Stand-in for the view model of the profiler's configurator: the configuration that the user edits, and the accept
// button that hands it on.
using JetBrains.Profiler.Configuration;

namespace JetBrains.Profiler.Editor.Windows.WPF.Core
{
  public class ConfiguratorViewModel
  {
    private readonly AcceptConfigurationAction myAcceptAction;

    public ConfiguratorViewModel(ProfileConfiguration configuration, AcceptConfigurationAction acceptAction)
    {
      Configuration = configuration;
      myAcceptAction = acceptAction;
    }

    public ProfileConfiguration Configuration { get; }

    /// <summary>What the accept button does: runs the accept action with the configuration as edited.</summary>
    public bool Accept() => myAcceptAction.Execute(Configuration);
  }
}
