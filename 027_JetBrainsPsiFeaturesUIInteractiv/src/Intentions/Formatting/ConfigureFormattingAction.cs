/*
 * Context action that opens the formatting dialog with a ConfigureFormatViewModel. It keeps the
 * base caption "Configure..." and the empty initialization step, so it adds nothing to the base
 * flow.
 */
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.UI.Help;
using JetBrains.MelbeTra.Feature.Services.ContextActions;
using JetBrains.MelbeTra.Intentions.Formatting;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Formatting
{
  internal class ConfigureFormattingAction : ConfigureFormattingActionBase<ConfigureFormatViewModel>
  {
    public ConfigureFormattingAction([NotNull] LanguageIndependentContextActionDataProvider dataProvider,
      IWindowBranding branding, HelpSystem helpSystem) : base(dataProvider, branding, helpSystem)
    {
    }
  }
}
