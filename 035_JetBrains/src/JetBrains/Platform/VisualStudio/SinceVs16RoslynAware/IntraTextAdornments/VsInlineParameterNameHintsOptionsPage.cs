/*
 * Adds a dialog page under VsIntegrationOptionsPage with a header and one checkbox bound to
 * DisableVsParameterNameHints, the setting VsInlineParameterNameHintsDisabler watches. PID, the
 * class name, serves as both page id and name, and the disabler's Configure command passes it to
 * open this page.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs16RoslynAware.Resources;
using JetBrains.VsIntegration.TextControl.IntraTextAdornments;

namespace JetBrains.Platform.VisualStudio.SinceVs16RoslynAware.IntraTextAdornments
{
  [OptionsPage(PID, PID, null, Sequence = 2, ParentId = "VsIntegrationOptionsPage", NestingType = OptionPageNestingType.DIALOG)]
  public class VsInlineParameterNameHintsOptionsPage : SimpleOptionsPage
  {
    public const string PID = nameof(VsInlineParameterNameHintsOptionsPage);

    public VsInlineParameterNameHintsOptionsPage(Lifetime lifetime, [NotNull] OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsSettingsSmartContext)
    {
      AddHeader(Strings.VisualStudioInlineHints_Header_Text);
      AddBoolOption((VsIntraTextAdornmentSettings o) => o.DisableVsParameterNameHints, Strings.DisableVisualStudioInlineHints_BoolOption_Text);
    }
  }
}
