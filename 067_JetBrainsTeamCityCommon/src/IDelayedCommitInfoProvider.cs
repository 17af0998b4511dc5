/*
 * Reports the commit mode and the commit error text for a given change id.
 */
using JetBrains.Annotations;

namespace JetBrains.TeamCity.Common {
  public interface IDelayedCommitInfoProvider {
    CommitModeEnum GetCommitMode([NotNull] string changeId);
    string GetCommitError([NotNull] string changeId);
  }
}
