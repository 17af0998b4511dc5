/*
 * Adds a folder to a Visual C++ project through the editor interop when the add-folder action
 * commits. The base action holds the parent folder, name, path and locks. Commit overrides the
 * base commit without calling it and sends the project's search descriptor and AddedFolderPath to
 * the interop.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.ActionsVisualC
{
  public class VcxAddFolderAction : AddFolderAction
  {
    [NotNull] private readonly IVcxProjectModelEditorInterop myVcxProjectModelEditorInterop;

    public VcxAddFolderAction([NotNull] IProjectFolder parentFolder, [NotNull] string name,
      [NotNull] VirtualFileSystemPath folderPath, [NotNull] IShellLocks locks,
      [NotNull] IVcxProjectModelEditorInterop vcxProjectModelEditorInterop)
      : base(parentFolder, name, folderPath, locks)
    {
      myVcxProjectModelEditorInterop = vcxProjectModelEditorInterop;
    }


    public override void Commit()
    {
      // NotNull asserts that the parent folder belongs to a project before the descriptor is built
      // and the interop is called.
      IProjectSearchDescriptor searchDescriptor = ParentFolder.GetProject().NotNull("ParentFolder.GetProject()").ToProjectSearchDescriptor();

      myVcxProjectModelEditorInterop.AddFolder(searchDescriptor, AddedFolderPath);
    }
  }
}
