/*
 * Builds the configurator view model for one configuration. It uses the new-configuration form
 * when the grain has no source file and the edit form otherwise, and routes the accept callback to
 * ConfigurationPipeline.SaveConfiguration.
 */
using JetBrains.Profiler.Editor.Windows.WPF.Core;
using JetBrains.Util;
using JetBrains.dotTrace.Configuration2Xml.Product.ViewModel;

namespace JetBrains.dotTrace.Configuration2Xml.Product.Components
{
  [ConfigurationComponent]
  public class ConfigurationViewModelProvider
  {
    public readonly object ConfiguratorViewModel;

    public ConfigurationViewModelProvider(
      Lifetimes.Lifetime lifetime, 
      ProfileConfigurationGrain config,
      IWpfConfigurator wpfConfigurator,
      ConfigurationPipeline pipeline)
    {
      // Accepting the configuration in the UI calls SaveConfiguration. That prompts for a file
      // only if the configuration has no path yet.
      AcceptConfigurationAction acceptConfigurationAction = new AcceptConfigurationAction(pipeline.SaveConfiguration, null);
      
      // Only grains made by the single-argument constructor have no source file. Those are the
      // configurations started by CreateNewConfig.
      if (config.SourceFileName.IsNullOrEmpty())
      {
        ConfiguratorViewModel = NewConfigurationWrapperViewModel.Wrap(
          wpfConfigurator.BuildNewLocalConfigurationViewModel(
            lifetime, 
            ConfiguratorProfilationType.Trace, 
            acceptConfigurationAction,
            null)
        );
        return;
      }

      // The existing ProfileConfiguration read from XML seeds the editor. The wrapper type marks
      // the view model as an edit rather than a new configuration.
      ConfiguratorViewModel = EditConfigurationWrapperViewModel.Wrap(
        wpfConfigurator
          .BuildExistingConfigurationViewModel(
            lifetime, 
            ConfiguratorProfilationType.Trace, 
            config.SourceConfiguration, 
            acceptConfigurationAction,
            null)
      );
    }
  }
}
