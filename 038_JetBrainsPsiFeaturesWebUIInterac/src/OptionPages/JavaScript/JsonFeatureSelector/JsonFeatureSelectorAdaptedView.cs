/*
 * Registers a view that renders the JSON feature selector options model by building a
 * JsonFeatureSelectorOptionsView from the model's settings context, settings optimization and JSON
 * schema manager.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.JavaScript.OptionPages.JsonFeatureSelector;
using JetBrains.UI.SrcView.Automation;
using System.Windows;

namespace JetBrains.PsiFeatures.Web.UIInteractive.OptionPages.JavaScript.JsonFeatureSelector
{
  [View]
  public class JsonFeatureSelectorAdaptedView : ViewControl<JsonFeatureSelectorOptionsViewModel>
  {
    protected override UIElement OnRenderView(Lifetime lifetime, JsonFeatureSelectorOptionsViewModel automation)
    {
      return new JsonFeatureSelectorOptionsView(automation.Settings, automation.SettingsOptimization, automation.SchemaManager);
    }
  }
}
