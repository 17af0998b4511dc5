/*
 * Builds the editor integration page under the Debugger page. It has two groups: first a font
 * choice and four checkboxes for inline value hints, then one checkbox for data tips. Every
 * control is bound to a DebuggerSettings field through a lambda.
 */
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions.ViewModel;
using JetBrains.MelbeTra.Feature.Services.Resources;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Options
{
  /// <summary>
  /// SearchTags let the page be found under "Debugger", "DataTip" and "Show DataTips in editor" as
  /// well as its title.
  /// </summary>
  [OptionsPage(PID, "Editor Integration",
    typeof(FeaturesEnvironmentOptionsThemedIcons.ValueAnalysis), ParentId = DebuggerOptionsPage.PID,
    Sequence = 1, HelpKeyword = HelpIdesEnvironmentUpdatedDebuggerPages.EditorIntegration_page,
    NameResourceType = typeof(Strings), NameResourceName = "EditorIntegrationOptionPageTitle",
    SearchTags = new []{"Debugger", "DataTip", "Show DataTips in editor"})]
  public class GeneralDebuggerOptionsPage : SimpleOptionsPage
  {
    public const string PID = "DebuggerAppearance";

    public GeneralDebuggerOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsSettingsSmartContext)
    {
      AddHeader(Strings.InlayEditorHints_Header_Text);
      // The radio buttons map the boolean setting to two choices. False, the default, selects the
      // IntelliSense font; true selects the text editor font.
      AddRadioOption((DebuggerSettings s) => s.UseEditorTextFontForEditorAdornments,
        Strings.DisplayHintsIn_RadioOption_Caption, null, null,
        new RadioOptionPoint(false, Strings._VisualStudioIntelliSenseFont_Text),
        new RadioOptionPoint(true, Strings.Text_EditorFont_Text));

      AddBoolOption((DebuggerSettings k) => k.LocalVariablesEditorAdornmentsEnabled,
        Strings.ShowLocalVariablesValues_BoolOption_Text);
      AddBoolOption((DebuggerSettings k) => k.TrivialExpressionsEditorAdornmentsEnabled,
        Strings.ShowCurrentLineExpressionsValues_BoolOption_Text);
      AddBoolOption((DebuggerSettings k) => k.ReturnValuesEditorAdornmentsEnabled,
        Strings.ShowFunctionReturnValues_BoolOption_Text);
      // LinqDebugAdornmentsEnabled defaults to false, while the three checkboxes above it default
      // to true.
      AddBoolOption((DebuggerSettings k) => k.LinqDebugAdornmentsEnabled,
        Strings.EnableLinqAdornments_BoolOption_Text);

      AddHeader(Strings.DataTips_Header_Text);
      AddBoolOption((DebuggerSettings k) => k.DataTipsEnabled,
        Strings.OverrideVisualStudioDataTipsWithMelbeTra_BoolOption_Text);
    }
  }
}
