/*
 * Shows the JSON feature selector options by building a JsonFeatureSelectorOptionsView from three
 * members of the view model: its settings, its settings optimization and its schema manager.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.Automation;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Feature.Services.JavaScript.OptionPages.JsonFeatureSelector;
using JetBrains.UI.SrcView.Automation;
using System.Windows;

namespace JetBrains.PsiFeatures.UIInteractive.Core.OptionPages.JavaScript.JsonFeatureSelector
{
    [View(ViewKind.Default)]
    public class JsonFeatureSelectorAdaptedView : ViewControl<JsonFeatureSelectorOptionsViewModel>
    {
        protected override UIElement OnRenderView(Lifetime lifetime, [NotNull] JsonFeatureSelectorOptionsViewModel automation)
        {
            // The control receives only these three members of the view model, and the lifetime
            // passed to OnRenderView is not handed to it.
            var control = new JsonFeatureSelectorOptionsView(
                automation.Settings,
                automation.SettingsOptimization,
                automation.SchemaManager);

            return control;
        }
    }
}
