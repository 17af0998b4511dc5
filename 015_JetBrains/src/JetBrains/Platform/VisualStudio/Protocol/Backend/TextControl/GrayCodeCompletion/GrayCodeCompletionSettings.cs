/*
 * Declares persisted gray code completion switches under the environment settings root, each with
 * a resource-based title and a default value; only the experimental-languages switch starts off.
 */
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Platform.VisualStudio.Protocol.Resources;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.TextControl.GrayCodeCompletion
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), typeof(Strings), nameof(Strings.VisualStudioRelatedSettingsForGrayCode_Text))]
  public sealed class GrayCodeCompletionSettings
  {
    [SettingsEntry(true, typeof(Strings), nameof(Strings.EnableAICodeCompletion_Text))]
    public bool IsEnabled;

    [SettingsEntry(true, typeof(Strings), nameof(Strings.InvokeAICompletionAutomaticallyOnNew_Text))]
    public bool InvokeOnNewLine;

    [SettingsEntry(false, typeof(Strings), nameof(Strings.AllowAICompletionForExperimentalLanguages_Text))]
    public bool IsExperimentalCompletionEnabled;

    /// <summary>
    /// This entry's description comes from a literal string instead of the Strings resources used
    /// by the other entries.
    /// </summary>
    [SettingsEntry(true, "Shift+Tab hint for restart completion should be shown")]
    public bool ShiftTabHintShouldBeShown;
  }
}
