/*
 * Adds a file through the normal base commit and then, if the new file is still valid, asks the
 * solution explorer to reveal it. The reveal uses a file-or-folder search descriptor built from
 * the added file.
 */
using JetBrains.Annotations;
using JetBrains.DocumentModel.Storage;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentManagers.Transactions.StandaloneActions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class OpenFolderAddFileAction : StandaloneAddFileAction
  {
    private readonly ISolutionExplorerInterop mySolutionExplorer;

    public OpenFolderAddFileAction([NotNull] IProjectFolder parentFolder, [NotNull] VirtualFileSystemPath location, IDocumentStorageHelpers documentOperations, FileCreationParameters parameters, ISolutionExplorerInterop solutionExplorer) : base(parentFolder, location, documentOperations, parameters)
    {
      mySolutionExplorer = solutionExplorer;
    }

    protected override void DoCommit()
    {
      // Base commit runs first, so the file exists before the explorer is asked to show it.
      base.DoCommit();

      // Nothing is shown if the file was invalidated during commit.
      if (AddedFile.IsValid())
      {
        mySolutionExplorer.ShowInSolutionExplorer(AddedFile.ToFileOrFolderSearchDescriptor());
      }
    }
  }
}
