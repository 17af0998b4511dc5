/*
 * After the base add-file commit, reveals the added file in the solution explorer through the
 * injected ISolutionExplorer, unless the file has become invalid.
 */
using JetBrains.Annotations;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentManagers.Transactions.StandaloneActions;
using JetBrains.DocumentModel.Storage;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class OpenFolderAddFileAction : StandaloneAddFileAction
  {
    private readonly ISolutionExplorer myOpenFolderSynchronizer;

    public OpenFolderAddFileAction([NotNull] IProjectFolder parentFolder,
      [NotNull] FileSystemPath location, IDocumentStorageHelpers documentOperations,
      [NotNull] FileCreationParameters parameters, ISolutionExplorer openFolderSynchronizer)
      : base(parentFolder, location, documentOperations, parameters)
    {
      this.myOpenFolderSynchronizer = openFolderSynchronizer;
    }
    protected override void DoCommit()
    {
      // The base commit runs first, and the validity check after it keeps an invalid file from
      // being shown.
      base.DoCommit();
      if (!this.AddedFile.IsValid())
        return;
      // The cast changes only the static type to IProjectItem for this call.
      this.myOpenFolderSynchronizer.ShowInSolutionExplorer((IProjectItem) this.AddedFile);
    }
  }
}
