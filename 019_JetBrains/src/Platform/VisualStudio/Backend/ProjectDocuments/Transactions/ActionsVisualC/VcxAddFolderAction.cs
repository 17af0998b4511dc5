/*
 * Adds a folder to a Visual C++ project by sending the folder path to the editor interop when the
 * transaction commits.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;
using Platform.VisualStudio.Protocol.BackToFront.ProjectModel;

namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.ActionsVisualC
{
  public class VcxAddFolderAction : AddFolderAction
  {
    [NotNull] private readonly IVcxProjectModelEditorInterop myVcxProjectModelEditorInterop;

    public VcxAddFolderAction([NotNull] IProjectFolder parentFolder, [CanBeNull] string name,
      [CanBeNull] FileSystemPath folderPath, [NotNull] IShellLocks locks,
      [NotNull] IVcxProjectModelEditorInterop vcxProjectModelEditorInterop)
      : base(parentFolder, name, folderPath, locks)
    {
      myVcxProjectModelEditorInterop = vcxProjectModelEditorInterop;
    }

    /// <summary>
    /// Commit is overridden without calling the base, so the folder is created only through the
    /// interop. NotNull asserts that the parent folder belongs to a project before the search
    /// descriptor is built.
    /// </summary>
    public override void Commit()
    {
      var projectSearchDescriptor = ParentFolder.GetProject().NotNull().ToProjectSearchDescriptor();
      myVcxProjectModelEditorInterop.AddFolder(projectSearchDescriptor, AddedFolderPath);
    }
  }
}
