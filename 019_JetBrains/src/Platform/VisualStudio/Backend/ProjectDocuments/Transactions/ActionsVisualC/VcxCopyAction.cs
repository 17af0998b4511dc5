/*
 * Copies project items into a Visual C++ project and reports each created file to the vcx project
 * model editor interop. DoCommit resolves the target project from the new parent folder and adds
 * every created file by its location. It refreshes the view only when at least one file was added
 * and show-all-files is on. CopyDocument copies text between documents held by the document
 * manager.
 */
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using Platform.VisualStudio.Protocol.BackToFront.ProjectModel;

#nullable enable
namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.ActionsVisualC
{
  public class VcxCopyAction : CopyAction
  {
    private readonly DocumentManager myDocumentManager;
    private readonly IVcxProjectModelEditorInterop myVcxProjectModelEditorInterop;

    public VcxCopyAction(
      IProjectItem projectItem,
      IProjectFolder newParentItem,
      IShellLocks locks,
      DocumentManager documentManager,
      IVcxProjectModelEditorInterop vcxProjectModelEditorInterop)
      : base(projectItem, newParentItem, locks)
    {
      this.myDocumentManager = documentManager;
      this.myVcxProjectModelEditorInterop = vcxProjectModelEditorInterop;
    }

    protected override void DoCommit()
    {
      // Holds the first created file, and serves only to tell whether any file was added.
      IProjectFile projectFile1 = (IProjectFile) null;
      // Both the new parent folder and its project are asserted non-null, and the descriptor is
      // then built once for all files.
      IProjectSearchDescriptor descriptor = Assertion.NotNull<IProject>(Assertion.NotNull<IProjectFolder>(this.NewParentItem, "NewParentItem != null").GetProject(), "GetProject() != null").ToProjectSearchDescriptor();
      foreach (IProjectFile projectFile2 in this.CreatedItems.OfType<IProjectFile>())
      {
        if (projectFile1 == null)
          projectFile1 = projectFile2;
        this.myVcxProjectModelEditorInterop.AddFile(descriptor, projectFile2.Location);
      }
      // Created items that are not files are not counted, so a copy that created only folders
      // never triggers Refresh.
      if (projectFile1 == null || !this.myVcxProjectModelEditorInterop.IsShowAllFiles(descriptor))
        return;
      this.myVcxProjectModelEditorInterop.Refresh();
    }

    protected override void CopyDocument(IProjectFile oldProjectFile, IProjectFile newProjectFile)
    {
      IDocument orCreateDocument = this.myDocumentManager.GetOrCreateDocument(newProjectFile);
      // The whole range of the new document is replaced with the old document's text. Both
      // documents are obtained or created through the same document manager.
      orCreateDocument.ReplaceText(orCreateDocument.DocumentRange, this.myDocumentManager.GetOrCreateDocument(oldProjectFile).GetText());
    }
  }
}
