// Stand-in for the JavaScript options' view model of the page of the features of JSON files: what the page's view is
// made with.
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.MelbeTra.Psi.JavaScript.Services.Json;

namespace JetBrains.MelbeTra.Feature.Services.JavaScript.OptionPages.JsonFeatureSelector
{
  public class JsonFeatureSelectorOptionsViewModel : AAutomation
  {
    public OptionsSettingsSmartContext Settings { get; set; }
    public ISettingsOptimization SettingsOptimization { get; set; }
    public IJsonSchemaManager SchemaManager { get; set; }
  }
}
