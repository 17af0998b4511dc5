// Stand-in for the product's confirmation of a change of the warnings mode of the solution-wide analysis (the dialog is
// the host's): whether to ask, which the host sets, and the question, which the host answers by confirming or not.
using System;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI
{
  [SolutionComponent]
  public class SolutionAnalysisWarningsModeConfirmation
  {
    /// <summary>Whether a change is confirmed first.</summary>
    public bool ConfirmationRequired { get; set; }

    /// <summary>Raised with what confirming and cancelling do, for the host to ask the user.</summary>
    public event Action<Action, Action> ConfirmationRequested;

    public bool ShouldShowUserConfirmation() => ConfirmationRequired;

    public void ShowUserConfirmation(Lifetime lifetime, Action confirm, Action cancel) =>
      ConfirmationRequested?.Invoke(() =>
      {
        if (lifetime.IsAlive)
          confirm();
      }, cancel);
  }
}
