/*
 * Shows a configuration as a document window. It binds the window's title and tooltip to the
 * pipeline's Title and uses the view model as the window content. Closing the window closes the
 * configuration.
 */
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Common.Util.DataPipes;
using JetBrains.Standalone.TabWell.StdApplicationUI.Docking;

namespace JetBrains.dotTrace.Configuration2Xml.Product.Components
{
  [ConfigurationComponent]
  public class ConfigurationWindow
  {
    private readonly ProfileConfigurationGrain myConfig;
    private readonly ConfigurationPipeline myPipeline;
    private readonly ConfigurationViewModelProvider myViewModelProvider;

    public ConfigurationWindow(Lifetimes.Lifetime lifetime, 
      ProfileConfigurationGrain config,
      ConfigurationPipeline pipeline,
      ConfigurationViewModelProvider viewModelProvider,
      Common.UI.Shell.Standalone.TabWell.DocumentWindowManager documentWindowManager)
    {
      myConfig = config;
      myPipeline = pipeline;
      myViewModelProvider = viewModelProvider;
      // ShowContent calls BuildDocumentWindow with the window's own lifetime and frame.
      documentWindowManager.ShowContent(lifetime, BuildDocumentWindow);
    }

    private object BuildDocumentWindow(Lifetimes.Lifetime lt, FramedDocumentWindow dw)
    {
      // The subscription ends with the window's lifetime. Each later save that changes the path
      // updates the tab text and its tooltip.
      myPipeline.Title.Subscribe(lt, title =>
      {
        dw.Title = title.ShortTitle;
        dw.ToolTip = title.FullTitle;
      });

      dw.Activate(true);

      // When the window's lifetime ends, the grain's lifetime is terminated. That tears down the
      // configuration's container and its entry in ConfigurationManager.
      lt.AddAction(myConfig.CloseConfiguration);

      return myViewModelProvider.ConfiguratorViewModel;
    }
  }
}
