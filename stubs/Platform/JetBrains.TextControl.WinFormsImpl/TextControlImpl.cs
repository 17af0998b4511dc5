// Stand-in for the platform's text control of a document in a window: it runs (is in the running text controls) from its creation
// until it is disposed.
using System;
using JetBrains.DocumentModel;
using JetBrains.TextControl.TextControlsManagement;

namespace JetBrains.TextControl.WinFormsImpl
{
  public class TextControlImpl : ITextControl, IDisposable
  {
    private readonly RunningTextControls myRunningTextControls;

    public TextControlImpl(RunningTextControls runningTextControls, ITextControlWindow window, IDocument document = null)
    {
      myRunningTextControls = runningTextControls;
      Window = window;
      Document = document;
      runningTextControls.TextControls.Add(this);
    }

    public ITextControlWindow Window { get; }

    public JetBrains.DataFlow.IProperty<ErrorStripe.ErrorStripeIndicatorState> ErrorStripeIndicatorState { get; } =
      new JetBrains.DataFlow.Property<ErrorStripe.ErrorStripeIndicatorState>("TextControl.ErrorStripeIndicatorState", ErrorStripe.ErrorStripeIndicatorStates.On);

    public IDocument Document { get; }

    /// <summary>Lives while the text control runs: the lifetime of its parameters, for a text control that the manager makes.</summary>
    public JetBrains.Lifetimes.Lifetime Lifetime { get; internal set; } = JetBrains.Lifetimes.Lifetime.Eternal;

    public void Dispose() => myRunningTextControls.TextControls.Remove(this);
  }
}
