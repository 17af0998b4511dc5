/*
 * Stores the three thresholds that MelbeTraBuildSuggester uses as a settings key nested under the
 * feature suggestion settings. By default these are 60 seconds of build time, 2 long builds before
 * the notification and 10 projects. The static getters read each value from a bound settings
 * store, and the build time is turned from whole seconds into a TimeSpan.
 */
using System;
using JetBrains.Application.Settings;
using JetBrains.IDE.FeatureSuggestion;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources;
using JetBrains.Annotations;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.FeatureSuggestion
{
  [SettingsKey(typeof(FeatureSuggestionSettings), typeof(Strings), nameof(Strings.ConfiguresMelbeTraBuildSuggesterSettingDescription))]
  public sealed class MelbeTraBuildSuggesterSettings
  {
    [SettingsEntry(defaultValue: 60, typeof(Strings), nameof(Strings.BuildTimeThresholdInSecondsSettingDescription))] public int BuildTimeThresholdInSeconds;
    [SettingsEntry(defaultValue: 2, typeof(Strings), nameof(Strings.LongBuildsCountBeforeNotificationSettingDescription))] public int LongBuildsThreshold;
    [SettingsEntry(defaultValue: 10, typeof(Strings), nameof(Strings.MinimumNumberOfProjectsRequiredForSuggestionSettingDescription))] public int MinProjectsCount;

    public static TimeSpan GetBuildTimeThreshold([NotNull] IContextBoundSettingsStore boundSettings)
    {
      return TimeSpan.FromSeconds(boundSettings.GetValue((MelbeTraBuildSuggesterSettings s) => s.BuildTimeThresholdInSeconds));
    }

    public static int GetLongBuildsThreshold([NotNull] IContextBoundSettingsStore boundSettings)
    {
      return boundSettings.GetValue((MelbeTraBuildSuggesterSettings s) => s.LongBuildsThreshold);
    }
    
    public static int GetMinProjectsCount([NotNull] IContextBoundSettingsStore boundSettings)
    {
      return boundSettings.GetValue((MelbeTraBuildSuggesterSettings s) => s.MinProjectsCount);
    }
  }
}
