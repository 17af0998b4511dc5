/*
 * Two copy actions for SharePoint project item data files, each replacing the commit of
 * VsCopyAction. The "From" action commits its single created file as a newly added file through
 * VsAddFileAction.CommitAddFile. The "To" action commits nothing, so it performs none of
 * VsCopyAction's deletions, interop copy or saves.
 */
namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  using System.Linq;
  using JetBrains.Application.Threading;
  using JetBrains.DocumentManagers;
  using JetBrains.DocumentModel.Storage;
  using Platform.VisualStudio.Protocol.BackToFront.ProjectModel;
  using JetBrains.ProjectModel;
  using JetBrains.ProjectModel.Search;

  internal class VsCopySharePointProjectItemSpdataFromAction : VsCopyAction
  {
    public VsCopySharePointProjectItemSpdataFromAction(IProjectFile projectFile, IProjectFolder newParentItem, DocumentManager documentManager, IShellLocks locks,
        IDocumentStorageHelpers documentOperations, IVsProjectModelEditorInterop projectModelEditorInterop)
        : base(projectFile, newParentItem, documentManager, locks, projectModelEditorInterop,
            documentOperations)
    {
    }

    protected override void DoCommit()
    {
      // Single throws unless exactly one project file was created, so this action handles one
      // copied file only.
      var projectFile = CreatedItems.OfType<IProjectFile>().Single();
      // The created file is registered through the add-file path rather than the interop copy used
      // by VsCopyAction.
      VsAddFileAction.CommitAddFile(ProjectModelEditor, projectFile, DocumentOperations, null);
    }
  }

  internal class VsCopySharePointProjectItemSpdataToAction : VsCopyAction
  {
    public VsCopySharePointProjectItemSpdataToAction(IProjectFile projectFile, IProjectFolder newParentItem, DocumentManager documentManager, IShellLocks locks,
        IDocumentStorageHelpers documentOperations, IVsProjectModelEditorInterop projectModelEditorInterop)
        : base(projectFile, newParentItem, documentManager, locks,
            projectModelEditorInterop, documentOperations)
    {
    }

    /// <summary>
    /// This empty override replaces VsCopyAction.DoCommit entirely.
    /// </summary>
    protected override void DoCommit()
    {
    }
  }
}
