// Stand-in for the profiler's configurator (a WPF editor, not rebuilt): its view model holds the configuration being
// edited, a new one or a copy of the existing one, and accepting it hands that configuration to the accept action.
using JetBrains.Application;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Editor.Windows.ViewModel.Interface;

namespace JetBrains.Profiler.Editor.Windows.WPF.Core
{
  [ShellComponent]
  public class WpfConfigurator : IWpfConfigurator
  {
    public object BuildNewLocalConfigurationViewModel(Lifetime lifetime, ConfiguratorProfilationType profilationType,
      AcceptConfigurationAction acceptAction, INamingProvider namingProvider) =>
      new ConfiguratorViewModel(new ProfileConfiguration(), acceptAction);

    public object BuildNewLocalConfiguration(Lifetime lifetime, ConfiguratorProfilationType profilationType,
      AcceptConfigurationAction acceptAction, out ConfiguratorPipe pipe, INamingProvider namingProvider)
    {
      var configuration = new ProfileConfiguration();
      pipe = new ConfiguratorPipe(lifetime, configuration);
      return new ConfiguratorViewModel(configuration, acceptAction);
    }

    public object BuildExistingConfigurationViewModel(Lifetime lifetime, ConfiguratorProfilationType profilationType,
      ProfileConfiguration configuration, AcceptConfigurationAction acceptAction, INamingProvider namingProvider) =>
      new ConfiguratorViewModel(configuration.Clone(), acceptAction);
  }
}
