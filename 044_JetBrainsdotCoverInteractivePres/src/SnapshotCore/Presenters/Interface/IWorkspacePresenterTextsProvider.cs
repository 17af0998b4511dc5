/*
 * Supplies suggestion text for a communication issue.
 */
namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  public interface IWorkspacePresenterTextsProvider
  {
    string GetCommunicationIssueSuggestionText();
  }
}
