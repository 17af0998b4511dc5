/*
 * Adds an options page under the Visual Studio integration page with a header and one checkbox for
 * DataTipsEnabled. GeneralDebuggerOptionsPage binds the same setting, so both pages edit one
 * stored value.
 */
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Options
{
  [OptionsPage(PID, "DebuggerIntoVsIntegrationOptionsPage",
    null, ParentId = "VsIntegrationOptionsPage", Sequence = 4, NestingType = OptionPageNestingType.INHERITABLE)]
  public class DebuggerIntoVsIntegrationOptionsPage : SimpleOptionsPage
  {
    private const string PID = "DebuggerIntoVsIntegrationOptionsPage";

    public DebuggerIntoVsIntegrationOptionsPage(Lifetime lifetime,
      OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsSettingsSmartContext)
    {
      AddHeader(Strings.DebuggerDataTips_Header_Text);
      // The checkbox reads and writes DebuggerSettings.DataTipsEnabled, which defaults to false.
      AddBoolOption((DebuggerSettings k) => k.DataTipsEnabled,
        Strings.ReplaceVisualStudioDataTipsWithMelbeTra_BoolOption_Text);
    }
  }
}
