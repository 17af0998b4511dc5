/*
 * Replaces the default workspace presenter texts provider, through IHideImplementation. For
 * solution coverage workspaces, the communication-issue suggestion tells the user to repeat
 * coverage analysis. Every other workspace keeps the base wording. The workspace context is
 * injected per workspace presentation.
 */
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.Annotations;
using JetBrains.Application.Components;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser
{
  [WorkspacePresentationComponent]
  class SolutionCoverageWorkspacePresenterTextsProvider : DefaultWorkspacePresenterTextsProvider, IHideImplementation<DefaultWorkspacePresenterTextsProvider>
  {
    [NotNull] private readonly IWorkspaceContext myWorkspaceContext;

    public SolutionCoverageWorkspacePresenterTextsProvider([NotNull] IWorkspaceContext workspaceContext)
    {
      myWorkspaceContext = workspaceContext;
    }

    public override string GetCommunicationIssueSuggestionText()
    {
      // Only the suggestion text is overridden. The other texts come from the default provider.
      if (!myWorkspaceContext.IsSolutionCoverageWorkspace())
        return base.GetCommunicationIssueSuggestionText();

      return "Try to repeat coverage analysis";
    }
  }
}
