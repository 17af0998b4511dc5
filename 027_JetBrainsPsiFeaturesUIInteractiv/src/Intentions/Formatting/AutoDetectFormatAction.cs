/*
 * Context action that opens the formatting dialog after it first runs format detection on the view
 * model. The rest of the flow comes from ConfigureFormattingActionBase.
 */
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.UI.Help;
using JetBrains.MelbeTra.Feature.Services.ContextActions;
using JetBrains.MelbeTra.Intentions.Formatting;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Formatting
{
  internal class AutoDetectFormatAction : ConfigureFormattingActionBase<AutoDetectFormatViewModel>
  {
    public AutoDetectFormatAction([NotNull] LanguageIndependentContextActionDataProvider dataProvider,
      IWindowBranding branding, HelpSystem helpSystem) : base(dataProvider, branding, helpSystem)
    {
    }

    public override string Text
    {
      // Replaces the base "Configure..." caption.
      get { return "Detect formatting settings...";}
    }

    /// <summary>
    /// Runs before the dialog is created. If the model then reports that it did not initialize
    /// correctly, the base shows no dialog.
    /// </summary>
    protected override void Initialize(AutoDetectFormatViewModel model)
    {
      model.AutoDetectFormat();
    }
  }
}
