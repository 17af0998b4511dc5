// Stand-in for the product's occurrence of an issue of the solution-wide analysis (an engine part, not rebuilt): the
// issue, which navigation opens in its file.
using JetBrains.Application.UI.PopupLayout;
using JetBrains.MelbeTra.Feature.Services.Occurrences;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView
{
  public interface IIssueOccurrence : IOccurrence
  {
    IIssue Issue { get; }

    /// <summary>Opens the issue's file at the issue; false when it can't.</summary>
    bool Navigate(PopupWindowContextSource windowContext, bool transferFocus);
  }
}
