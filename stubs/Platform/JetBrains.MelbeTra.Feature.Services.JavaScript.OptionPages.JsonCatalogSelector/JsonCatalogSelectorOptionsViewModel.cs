// Stand-in for the JavaScript options' view model of the page of the catalogs of JSON schemas: what the page's view is
// made with.
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Help;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi.JavaScript.Services.Json;

namespace JetBrains.MelbeTra.Feature.Services.JavaScript.OptionPages.JsonCatalogSelector
{
  public class JsonCatalogSelectorOptionsViewModel : AAutomation
  {
    public OptionsSettingsSmartContext Settings { get; set; }
    public ISettingsOptimization SettingsOptimization { get; set; }
    public IJsonSchemaManager SchemaManager { get; set; }
    public HelpSystem HelpSystem { get; set; }
    public IShellLocks Locks { get; set; }
    public Lifetime Lifetime { get; set; }
    public IUIApplication Environment { get; set; }
  }
}
