/*
 * Copies a project item to a new parent folder by having the editor interop perform the copy, then
 * saving the resulting documents. DoCommit first deletes non-linked created files that already
 * exist on disk. It then asks the interop to copy the item, and finally saves every created
 * project file that is still valid. CopyDocument moves text from the old document into the new
 * one.
 */
namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  using System.Linq;
  using JetBrains.Application.Threading;
  using JetBrains.DocumentManagers;
  using JetBrains.DocumentManagers.Transactions.Actions;
  using JetBrains.DocumentModel.Storage;
  using Platform.VisualStudio.Protocol.BackToFront.ProjectModel;
  using JetBrains.ProjectModel;
  using JetBrains.ProjectModel.Search;
  using JetBrains.Util;
  using JetBrains.Util.Logging;

  internal class VsCopyAction : CopyAction
  {
    protected DocumentManager DocumentManager { get; }
    protected IVsProjectModelEditorInterop ProjectModelEditor { get; }
    protected IDocumentStorageHelpers DocumentOperations { get; }

    public VsCopyAction(IProjectItem projectItem, IProjectFolder newParentItem, DocumentManager documentManager, IShellLocks locks, IVsProjectModelEditorInterop projectModelEditor,
        IDocumentStorageHelpers documentOperations)
        : base(projectItem, newParentItem, locks)
    {
      DocumentOperations = documentOperations;
      DocumentManager = documentManager;
      ProjectModelEditor = projectModelEditor;
    }

    protected override void DoCommit()
    {
      // Each deletion is wrapped so that an exception for one item is logged silently and the
      // other items and the interop call still run. Linked items and files not yet on disk are
      // left alone.
      CreatedItems.ForEach(item => Logger.CatchSilent(delegate
      {
        if (!item.IsLinked && item.Location.ExistsFile) item.Location.Delete();
      }));

      ProjectModelEditor.DragAndDrop(
          ProjectItem.ToFileOrFolderSearchDescriptor(),
          NewParentItem.ToProjectFolderSearchDescriptor(),
          8u);

      // Only files that are still valid after the interop call are saved, so items invalidated in
      // between are skipped.
      CreatedItems.OfType<IProjectFile>().Where(file => file.IsValid()).ForEach(file => DocumentOperations.SaveDocument(file.GetDocument()));
    }

    protected override void CopyDocument(IProjectFile oldProjectFile, IProjectFile newProjectFile)
    {
      var newFileDocument = DocumentManager.GetOrCreateDocument(newProjectFile);
      var oldFileDocument = DocumentManager.GetOrCreateDocument(oldProjectFile);
      // The new document's whole range is replaced, so any text it already holds is overwritten
      // with the old file's text.
      newFileDocument.ReplaceText(newFileDocument.DocumentRange, oldFileDocument.GetText());
    }
  }
}
