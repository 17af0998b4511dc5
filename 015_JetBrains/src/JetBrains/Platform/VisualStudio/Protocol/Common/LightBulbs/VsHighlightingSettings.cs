/*
 * Settings key under the housekeeping root that groups light bulb and squiggle options. Each entry
 * takes its display text from a resource name in Resources.Strings.
 */
using JetBrains.Application.Settings;
using static JetBrains.Application.Settings.WellKnownRootKeys;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.LightBulbs
{
  [SettingsKey(typeof(HousekeepingSettings), typeof(Resources.Strings), "VsHighlightingSettings")]
  public class VsHighlightingSettings
  {
    /// <summary>
    /// Defaults to HideVsLightBulb when nothing is stored.
    /// </summary>
    [SettingsEntry(VsLightBulbDisplayMode.HideVsLightBulb, typeof(Resources.Strings), "VisualStudioLightBulbDisplayMode_Text")]
    public VsLightBulbDisplayMode VsLightBulbDisplayMode;

    [SettingsEntry(false, typeof(Resources.Strings), "ShowVisualStudioLightBulbActionsInSubmenu_Text")]
    public bool ShowVsLightBulbActionsInSubmenu;

    [SettingsEntry(false, typeof(Resources.Strings), "DoNotFilterOutDuplicateVSLightBulbActions_Text")]
    public bool DisableVsLightBulbActionsFiltering;

    [SettingsEntry(false, typeof(Resources.Strings), "EnableRetrievalTimeoutForVisualStudio_Text")]
    public bool EnableVsLightBulbActionsRetrievalTimeout;

    [SettingsEntry(false, typeof(Resources.Strings), "HideVisualStudioSquigglesSettingDescription")]
    public bool SuppressVsSquiggles;

    /// <summary>
    /// Every boolean entry in this key defaults to false except this one, which defaults to true.
    /// Flipping a default changes behaviour for every user who never set the option.
    /// </summary>
    [SettingsEntry(true, typeof(Resources.Strings), "VisualStudioSquigglesRoslynAnalyzersAreNotRenderedByVisualStudioItselfButInsteadThoseOfThemWhichAreNotRedundantInPresenceOfMelbeTraSuchAsCustomAnalyzerSetsAreProcessedTogetherWithMelbeTraAnalysisResultsSuppressVsSquigglesMustBeOffToTakeEffectSettingDescription")]
    public bool ImportVsSquiggles;
  }
}
