/*
 * Controls delayed commits by change id: checks for a cookie, forces a commit, or applies changes
 * with progress.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.Progress;

namespace JetBrains.TeamCity.Common {
  public interface IDelayedCommitController {
    bool CookieExists([NotNull] string changeId);
    void CommitAnyWay([NotNull] string changeId);
    void ApplyChanges(string changesId, Func<Action<IProgressIndicator>, bool> progress);
  }
}
