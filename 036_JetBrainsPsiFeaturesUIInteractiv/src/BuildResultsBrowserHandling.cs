using System.Linq;
using JetBrains.Platform.BuildEvents;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder
{
  public partial class BuildResultsBrowser
  {
    /// <summary>
    /// Makes the session of the last build's events, which ends that of the build before, and shows it: in a new window
    /// only when allowed and when the settings want the build's outcome shown; an existing window is shown again when the
    /// build results are to be focused.
    /// </summary>
    private void Handle(bool canCreateNewWindow, bool focusBuildResults)
    {
      var request = mySolutionBuilderDataKeeper.LastRequest;
      if (request == null)
        return;

      myLastAllBuildEvents = mySolutionBuilderDataKeeper.LastRequestEvents.ToList();
      var hasErrors = myLastAllBuildEvents.Any(buildEvent => buildEvent.Kind == BuildEventKind.Error);
      var hasWarnings = myLastAllBuildEvents.Any(buildEvent => buildEvent.Kind == BuildEventKind.Warning);
      var succeeded = request.Suceeded.Value;
      myLastBuildSession = CreateNewBuildSession(myBuildSessionsLifetimes.Next(), mySolution, myLastAllBuildEvents, succeeded,
        request.HasCancelled.Value, request);

      var shouldShowWindow = CalculateShouldShowWindow(request.SilentMode, myShowBuildResultsModeLiveProperty, hasWarnings,
        hasErrors, succeeded);
      Show(myLastBuildSession, canCreateNewWindow && shouldShowWindow);
      if (focusBuildResults && myWindowExists)
        ShowSession();
    }
  }
}
