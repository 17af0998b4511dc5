/*
 * Completes a copy of project items in a Visual C++ project. It registers the copied files with
 * the editor interop and copies document text from each old file to its new file.
 */
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.ActionsVisualC
{
  public class VcxCopyAction : CopyAction
  {
    [NotNull] private readonly DocumentManager myDocumentManager;
    [NotNull] private readonly IVcxProjectModelEditorInterop myVcxProjectModelEditorInterop;

    public VcxCopyAction([NotNull] IProjectItem projectItem, [NotNull] IProjectFolder newParentItem,
      [NotNull] IShellLocks locks, [NotNull] DocumentManager documentManager,
      [NotNull] IVcxProjectModelEditorInterop vcxProjectModelEditorInterop)
      : base(projectItem, newParentItem, locks)
    {
      myDocumentManager = documentManager;
      myVcxProjectModelEditorInterop = vcxProjectModelEditorInterop;
    }

    protected override void DoCommit()
    {
      IProjectFile projectFile = null;
      // The destination folder and its project are both asserted non-null, and the descriptor is
      // computed once and reused for every file.
      IProjectSearchDescriptor searchDescriptor = NewParentItem.NotNull("NewParentItem").GetProject().NotNull("GetProject() != null").ToProjectSearchDescriptor();

      // Only created items that are project files are registered, so other items in CreatedItems
      // are skipped. Each file is added with the last argument set to false.
      foreach (var it in base.CreatedItems.OfType<IProjectFile>())
      {
        // projectFile only records whether at least one file was registered; it keeps the first
        // one found.
        if (projectFile == null)
          projectFile = it;

        myVcxProjectModelEditorInterop.AddFile(searchDescriptor, it.Location, false);
      }

      // The refresh runs at most once, and only when a file was added and the project is in
      // show-all-files mode.
      if (projectFile != null)
      {
        if (myVcxProjectModelEditorInterop.IsShowAllFiles(searchDescriptor))
          myVcxProjectModelEditorInterop.Refresh();
      }
    }


    protected override void CopyDocument(IProjectFile oldProjectFile, IProjectFile newProjectFile)
    {
      // Both documents are fetched or created, then the whole range of the new document is
      // replaced with the old text, which overwrites any existing content.
      var newDoc = myDocumentManager.GetOrCreateDocument(newProjectFile);
      var oldDoc = myDocumentManager.GetOrCreateDocument(oldProjectFile);
      newDoc.ReplaceText(newDoc.GetDocumentRange(), oldDoc.GetText());
    }
  }
}
