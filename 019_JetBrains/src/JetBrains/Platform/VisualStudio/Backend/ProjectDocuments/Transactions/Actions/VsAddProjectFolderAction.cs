/*
 * Commits a newly added project folder to Visual Studio through the editor interop. It sends the
 * folder name, descriptors for the folder and its parent, and whether the parent's project is a
 * WinJS kind. Nothing is sent while project host modifications are prevented.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectDocuments;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.ProjectsHost.Impl;
using JetBrains.ProjectModel.Search;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  internal class VsAddProjectFolderAction : AddFolderAction
  {
    private readonly IVsProjectModelEditorInterop myProjectModelEditorInterop;


    public VsAddProjectFolderAction(IProjectFolder parentFolder, string name, IShellLocks locks, IVsProjectModelEditorInterop projectModelEditorInterop) : base(parentFolder, name, null, locks)
    {
      myProjectModelEditorInterop = projectModelEditorInterop;
    }

    /// <summary>
    /// The base Commit is not called; the interop call is the whole commit.
    /// </summary>
    public override void Commit()
    {
      // An early return here means Visual Studio never receives this folder.
      if (ProjectHostModifications.PreventModifications())
      {
        return;
      }

      var name = AddedProjectFolder.Name;
      var folderToCreateSearchDescriptor = AddedProjectFolder.ToProjectFolderSearchDescriptor();

      var parentFolder = AddedProjectFolder.ParentFolder;
      var parentFolderSearchDescriptor = parentFolder.ToProjectFolderSearchDescriptor();
      // The project kind comes from the parent folder's project, which is the project that
      // receives the folder.
      var isWinJSProjectKind = parentFolder.GetProject().IsWinJSProjectKind();
      myProjectModelEditorInterop.CommitAddFolder(parentFolderSearchDescriptor, folderToCreateSearchDescriptor, isWinJSProjectKind, name);
    }
  }
}
