// Stand-in for the coverage workspace's filter of the coverage results that hides the code of source files by masks.
namespace JetBrains.dotCover.Workspace.Contract.Filtering
{
  /// <summary>
  /// Hides from the coverage results the code of the source files that the masks match (? a character, * any characters
  /// but a folder's separator, ** any characters).
  /// </summary>
  public interface IDocumentsFilterConfigurator
  {
    void SetFilteredDocumentMasks(string[] masks);

    bool HasCurrentlyExcludedNodes();
  }
}
