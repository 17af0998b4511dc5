/*
 * Builds an internal Debugger subpage of experimental switches. It is marked Internal = true, and
 * the ZoneMarker in this namespace requires the internal visibility zone.
 */
using JetBrains.Application.Resources;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.Core.DebuggerFeatures;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Options.Internal
{
  [OptionsPage(PID, "VsDebuggerInternal",
    typeof(IdeThemedIcons.InternalPage), ParentId = DebuggerOptionsPage.PID,
    NestingType = OptionPageNestingType.INHERITABLE, Internal = true)]
  public class InternalDebuggerOptionsPage : SimpleOptionsPage
  {
    public const string PID = "VsDebuggerInternal";

    public InternalDebuggerOptionsPage(Lifetime lifetime,
      OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsSettingsSmartContext)
    {
      AddHeader("Experimental features");
      // This page mixes settings keys: the first switch belongs to PredictiveDebuggerSettings, the
      // second to DebuggerSettings, where it defaults to true.
      AddBoolOption((PredictiveDebuggerSettings k) => k.PredictiveDebuggerRunAutomatically,
        "Enable predictive debugger without pressing button");
      
      AddBoolOption((DebuggerSettings k) => k.MarginForAdornmentBackground,
        "Add margin for adornment background");
    }
  }
}
