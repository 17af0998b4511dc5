/*
 * Owns the save path of one configuration and derives the document title from it. The path starts
 * as the grain's source file, or null for a new configuration. SaveConfiguration fills the path on
 * the first save, and the Title provider follows every change to it.
 */
using JetBrains.Common.Util.DataPipes;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Editor.Windows.WPF.Core;
using JetBrains.Util;

namespace JetBrains.dotTrace.Configuration2Xml.Product.Components
{
  [ConfigurationComponent]
  public class ConfigurationPipeline
  {
    private readonly SaveOpenFileDialogComponent          myFileDialog;
    private readonly ConfigurationSerializer              mySerializer;
    private readonly IDataController<FileSystemPath> myConfigurationStorePath;

    public ConfigurationPipeline(Lifetimes.Lifetime lifetime, ProfileConfigurationGrain config,
      IWpfConfigurator wpfConfigurator,
      SaveOpenFileDialogComponent fileDialog,
      ConfigurationSerializer serializer)
    {
      myFileDialog = fileDialog;
      mySerializer = serializer;
      // This data controller is the single source for both saving and titling. Writing to its
      // Value pushes the change through Title.
      myConfigurationStorePath = DataProviders.Create(config.SourceFileName);
      
      // Example: a path to settings.xml gives ShortTitle "settings.xml" and FullTitle set to the
      // full path. A null path gives ShortTitle "New" with FullTitle left null.
      Title = myConfigurationStorePath
        .Transform((FileSystemPath path) => {
                         if (path != null)
                         {
                           return new ConfigurationTitle{ShortTitle = path.Name, FullTitle = path.FullPath};
                         }
                         return new ConfigurationTitle{ShortTitle = "New"};
        });
    }

    public void SaveConfiguration(ProfileConfiguration configuration)
    {
      // A configuration that already has a path is saved there with no dialog. Otherwise the user
      // picks a file, and cancelling leaves nothing written and the path unchanged.
      FileSystemPath configStorePath = myConfigurationStorePath.Value;
      if (FileSystemPathEx.IsNullOrEmpty(configStorePath))
      {
        configStorePath = myFileDialog.GetSaveFile();
        if (FileSystemPathEx.IsNullOrEmpty(configStorePath))
          return;
      }

      mySerializer.SaveConfiguration(configStorePath, configuration);
      // The path is stored only after a successful save call. Later saves then reuse it, and the
      // title switches from "New" to the file name.
      myConfigurationStorePath.Value = configStorePath;
    }

    public readonly IDataProvider<ConfigurationTitle> Title;
    public struct ConfigurationTitle
    {
      public string ShortTitle;
      public string FullTitle;
    }
  }
}
