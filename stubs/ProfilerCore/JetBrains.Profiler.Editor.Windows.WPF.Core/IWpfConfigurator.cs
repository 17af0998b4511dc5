// Stand-in for the profiler's configurator (its WPF editor of a profiling configuration): it builds the view model of
// the editor of a new configuration or of an existing one; accepting it runs the given action.
using JetBrains.Lifetimes;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Editor.Windows.ViewModel.Interface;

namespace JetBrains.Profiler.Editor.Windows.WPF.Core
{
  public interface IWpfConfigurator
  {
    object BuildNewLocalConfigurationViewModel(Lifetime lifetime, ConfiguratorProfilationType profilationType,
      AcceptConfigurationAction acceptAction, INamingProvider namingProvider);

    /// <summary>As BuildNewLocalConfigurationViewModel; the pipe sets the parts of the new configuration.</summary>
    object BuildNewLocalConfiguration(Lifetime lifetime, ConfiguratorProfilationType profilationType,
      AcceptConfigurationAction acceptAction, out ConfiguratorPipe pipe, INamingProvider namingProvider);

    object BuildExistingConfigurationViewModel(Lifetime lifetime, ConfiguratorProfilationType profilationType,
      ProfileConfiguration configuration, AcceptConfigurationAction acceptAction, INamingProvider namingProvider);
  }
}
