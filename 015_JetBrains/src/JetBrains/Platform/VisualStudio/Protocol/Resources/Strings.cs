/*
 * Exposes localized strings through a resource manager that follows the current culture context.
 * The static constructor subscribes to culture-context changes for the eternal lifetime, and each
 * new context replaces the lazily created manager, while a cleared context sets it to null.
 * Readers go through ResourceManager, which builds the manager on first use and falls back to an
 * error manager while none is set. Every string property looks up its resource key there each time
 * it is read.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using JetBrains.Application.I18n;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Protocol.Resources
{
  [DebuggerNonUserCode]
  public static class Strings
  {
    private static readonly JetBrains.Util.ILogger ourLog = Logger.GetLogger(typeof(Strings));

    static Strings()
    {
      CultureContextComponent.Instance.Change.Advise(Lifetimes.Lifetime.Eternal, args =>
      {
        // When a change carries no new value, instance is null and the manager is cleared instead
        // of kept from the old context.
        var instance = args.HasNew ? args.New : null;
        if (instance != null)
          ourResourceManager = new Lazy<JetResourceManager>(() => instance.CreateResourceManager("JetBrains.Platform.VisualStudio.Protocol.Resources.Strings", typeof(Strings).Assembly));
        else
          ourResourceManager = null;
      });
    }

    /// <summary>
    /// Written only by the change handler, so it is null whenever no culture context is set.
    /// </summary>
    private static Lazy<JetResourceManager> ourResourceManager;

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static JetResourceManager ResourceManager => ourResourceManager is { } resourceManager ? resourceManager.Value : ErrorJetResourceManager.Instance;

    /// <summary>
    /// Formats with the manager's choice formatter; when there is none it returns a fixed
    /// placeholder instead of throwing.
    /// </summary>
    public static string Choice(string format, params object[] args)
    {
      var choiceFormatter = ResourceManager.ChoiceFormatter;
      if (choiceFormatter == null)
        return "???";
      return String.Format(choiceFormatter, format, args);
    }

    /// <summary>
    /// Nothing is cached, so after a culture change the next read returns text from the new
    /// manager.
    /// </summary>
    public static string AllowAICompletionForExperimentalLanguages_Text => ResourceManager.GetString("AllowAICompletionForExperimentalLanguages_Text");
    public static string DoNotFilterOutDuplicateVSLightBulbActions_Text => ResourceManager.GetString("DoNotFilterOutDuplicateVSLightBulbActions_Text");
    public static string EnableAICodeCompletion_Text => ResourceManager.GetString("EnableAICodeCompletion_Text");
    public static string EnableRetrievalTimeoutForVisualStudio_Text => ResourceManager.GetString("EnableRetrievalTimeoutForVisualStudio_Text");
    public static string InvokeAICompletionAutomaticallyOnNew_Text => ResourceManager.GetString("InvokeAICompletionAutomaticallyOnNew_Text");
    public static string ShowVisualStudioLightBulbActionsInSubmenu_Text => ResourceManager.GetString("ShowVisualStudioLightBulbActionsInSubmenu_Text");
    public static string VisualStudioLightBulbDisplayMode_Text => ResourceManager.GetString("VisualStudioLightBulbDisplayMode_Text");
    public static string VisualStudioRelatedSettingsForGrayCode_Text => ResourceManager.GetString("VisualStudioRelatedSettingsForGrayCode_Text");
    public static string VsHighlightingSettings => ResourceManager.GetString("VsHighlightingSettings");
    public static string VisualStudioSquigglesRoslynAnalyzersAreNotRenderedByVisualStudioItselfButInsteadThoseOfThemWhichAreNotRedundantInPresenceOfMelbeTraSuchAsCustomAnalyzerSetsAreProcessedTogetherWithMelbeTraAnalysisResultsSuppressVsSquigglesMustBeOffToTakeEffectSettingDescription => ResourceManager.GetString("VisualStudioSquigglesRoslynAnalyzersAreNotRenderedByVisualStudioItselfButInsteadThoseOfThemWhichAreNotRedundantInPresenceOfMelbeTraSuchAsCustomAnalyzerSetsAreProcessedTogetherWithMelbeTraAnalysisResultsSuppressVsSquigglesMustBeOffToTakeEffectSettingDescription");
    public static string HideVisualStudioSquigglesSettingDescription => ResourceManager.GetString("HideVisualStudioSquigglesSettingDescription");
  }
}
