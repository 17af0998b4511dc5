/*
 * Extends the status indicator with a rich-text label and a round progress automation, both kept
 * in step with its state for the errors view. State and progress fraction flow straight into the
 * progress child. Changes to state, fraction, progress text and counts text are funneled into one
 * grouping event on the UI thread, which rebuilds the label text. Every binding ends with the
 * constructor's lifetime.
 */
using System;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Indicator;
using JetBrains.Threading;
using JetBrains.UI.RichText;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView;

public class ErrorsViewIndicatorAutomation : StatusIndicator, IAutomation, System.ComponentModel.INotifyPropertyChanged
{
  public readonly IProperty<RichText> Label;
  public readonly RoundProgressStatusControlAutomation RoundProgress;

  public ErrorsViewIndicatorAutomation(Lifetime lifetime, JetBrains.Application.Threading.IThreading threading,
    JetBrains.Application.Settings.ISettingsStore settingsStore) : base(lifetime, threading, settingsStore)
  {
    RoundProgress = new RoundProgressStatusControlAutomation(lifetime, threading);
    Label = new Property<RichText>(lifetime, "Label");

    State.FlowInto(lifetime, RoundProgress.State);
    ProgressFraction.FlowInto(lifetime, RoundProgress.ProgressFraction);

    // Changes arriving within the 0.1-second window are grouped, so a burst of updates yields one
    // label rebuild rather than one per change.
    var event_ = threading.GroupingEvents[ExecutionRgc.UI]
      .CreateEvent(lifetime, "UpdateErrorsViewStatusText", TimeSpan.FromSeconds(0.1), null);

    State.Change.FlowInto(lifetime, event_.IncomingDontProlongate);
    ProgressFraction.Change.FlowInto(lifetime, event_.IncomingDontProlongate);
    ProgressText.Change.FlowInto(lifetime, event_.IncomingDontProlongate);
    FilesErrorsOrWarningsCountsText.Change.FlowInto(lifetime, event_.IncomingDontProlongate);

    // The label is built from the indicator's current values for the errors-view presentation each
    // time the grouped event fires.
    event_.Outgoing.Advise(lifetime, () => Label.Value = BuildText(TextFor.ErrorsView).RichText);
  }

  /// <summary>
  /// The accessors are empty, so subscribers are accepted but never called; changes reach views
  /// through the data-flow properties instead.
  /// </summary>
  event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
  {
    add { }
    remove { }
  }
}
