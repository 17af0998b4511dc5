/*
 * Shows the outcome of an action on a change, with an optional error summary.
 */
namespace JetBrains.TeamCity.Common {
  public interface IDelayedCommitResultIndicator {
    void ShowActionResult(string changeId, string actionDescription, string errorSummary = null);
  }
}
