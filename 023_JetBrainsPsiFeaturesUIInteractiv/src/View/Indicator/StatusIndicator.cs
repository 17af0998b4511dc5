/*
 * Keeps the observable state of the solution-wide analysis indicator and turns it into display
 * text. Callers set State, the counts text, the progress text and the pause reason, and BuildText
 * reads them when it is called to build a RichTextBlock for either the status bar or the errors
 * view. The warnings mode comes from application-wide settings and decides which "no problems"
 * message appears. Switching State to Disabled clears the counts text.
 */
using JetBrains.Application.I18n;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Indicator;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator
{
  public class StatusIndicator
  {
    public readonly IProperty<string> FilesErrorsOrWarningsCountsText;
    public readonly IProperty<double> ProgressFraction;
    public readonly IProperty<RichText> ProgressText;
    public readonly IProperty<IndicatorState> State;

    public StatusIndicator(Lifetime lifetime, IThreading threading, ISettingsStore settingsStore)
    {
      // This is bound live to the application-wide SweaWarningsMode setting, with notifications
      // delivered through the primary apartment of the given threading.
      IncludeWarningsInSwea = settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide)
        .GetValueProperty2(lifetime, (HighlightingSettings s) => s.SweaWarningsMode, ApartmentForNotifications.Primary(threading));
      FilesErrorsOrWarningsCountsText = new Property<string>(lifetime, "FilesErrorsOrWarningsCountsText", string.Empty);
      ProgressFraction = new Property<double>(lifetime, "ProgressFraction");
      ProgressText = new Property<RichText>(lifetime, "ProgressText");
      State = new Property<IndicatorState>(lifetime, "State");
      // Clearing on Disabled stops earlier counts from being reported after the state leaves
      // Disabled, until new counts are set.
      State.Change.Advise_HasNew(lifetime, args =>
      {
        if (args.New == IndicatorState.Disabled)
          FilesErrorsOrWarningsCountsText.Value = string.Empty;
      });
    }

    public IProperty<SweaWarningsMode> IncludeWarningsInSwea { get; set; }
    /// <summary>
    /// Read only in the PausedDueToSystemActivity case; null or empty selects the generic paused
    /// message.
    /// </summary>
    public string PauseReason { get; set; }

    public RichTextBlock BuildText(TextFor textfor)
    {
      var text = new RichTextBlock();

      var menuItemFont = new TextStyle(JetFontStyles.Bold);
      // The flags are tested on the full value, while the switch uses only the masked main state,
      // so Analyzing combined with HasErrors still takes the Analyzing branch.
      var hasErrorsOrWarnings = State.Value.Has(IndicatorState.HasErrors) ||
                                State.Value.Has(IndicatorState.HasWarnings);

      switch (State.Value & IndicatorState.Mask)
      {
        case IndicatorState.Disabled:
          // The status bar gets the off message followed by the double-click hint; the errors view
          // gets only the bold off message.
          if (textfor == TextFor.StatusBar)
          {
            text.Add(Strings.SolutionWideAnalysisIsOff_Status_Text);
            text.Add(Strings.DoubleClickForOptions_Status_Text);
          }
          else
            text.Add(new RichText(Strings.SolutionWideAnalysisIsOff_Text, menuItemFont));
          break;
        case IndicatorState.Ready:
          // The counts text wins when either flag is set. Otherwise ErrorsOnly selects the
          // no-errors message and any other mode selects the no-errors-or-warnings message.
          text.Add(new RichText(hasErrorsOrWarnings
            ? FilesErrorsOrWarningsCountsText.Value
            : IncludeWarningsInSwea.Value == SweaWarningsMode.ErrorsOnly
              ? Strings.NoErrorsInSolution_Text
              : Strings.NoErrorsWarningsInSolution_Text,
            menuItemFont));
          break;
        case IndicatorState.Analyzing:
          if (ProgressText.Value != null)
            text.Add(ProgressText.Value);
          else
            text.Add(new RichText(Strings.AnalysisInProgress_Text, menuItemFont));

          // Only the status bar appends the counts while analysis runs.
          if (textfor == TextFor.StatusBar && hasErrorsOrWarnings)
            text.Add(FilesErrorsOrWarningsCountsText.Value);
          break;
        case IndicatorState.LoadingChanges:
          // With no progress text this state adds nothing, and the block stays empty.
          if (ProgressText.Value != null)
            text.Add(ProgressText.Value);
          break;
        case IndicatorState.Synchronizing:
          text.Add(new RichText(Strings.Initializing_Text, menuItemFont));
          break;
        case IndicatorState.CacheUnavailableDueToAnotherMelbeTraBeingDebugged:
          text.Add(new RichText(Strings.CannotLoadSolutionWideAnalysisCacheAnotherInstance_Text, menuItemFont));
          break;
        case IndicatorState.CacheUnavailableForOtherReasons:
          text.Add(new RichText(Strings.CannotLoadSolutionWideAnalysisCache_Text, menuItemFont));
          break;
        case IndicatorState.ScanningForFilesToAnalyze:
          text.Add(new RichText(Strings.AnalyzingChanges_Text, menuItemFont));
          break;
        case IndicatorState.PausedDueToSystemActivity:
          var pauseReason = PauseReason;
          if (!string.IsNullOrEmpty(pauseReason))
            text.Add(new RichText(Strings.AnalysisPausedDueToA__Text.Format(pauseReason), menuItemFont));
          else
            text.Add(new RichText(Strings.AnalysisPaused_Text, menuItemFont));
          break;
        case IndicatorState.EditingMode:
        {
          text.Add(new RichText(Strings.LoadingPaused_Text, menuItemFont));
        }
          break;
        default:
          // Any masked value not listed above throws.
          throw new System.ArgumentOutOfRangeException();
      }

      // Rebuilding from the plain string drops the bold and any other styles added above.
      if (textfor == TextFor.StatusBar)
        // Note: reset style.
        text.RichText = new RichText(text.Text);

      return new RichTextBlock(text);
    }

    /// <summary>
    /// StatusBar adds hints and counts and strips styles; ErrorsView keeps the bold styling.
    /// </summary>
    public enum TextFor
    {
      StatusBar,
      ErrorsView
    }
  }
}
