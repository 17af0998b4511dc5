/*
 * Adds a project folder by reporting it to the Visual Studio project model editor interop. Commit
 * builds descriptors for the new folder and its parent and checks the parent project's kind. With
 * write access asserted, it then asks the interop to add the folder under that parent.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.ProjectsHost.Impl;
using JetBrains.ProjectModel.Search;
using Platform.VisualStudio.Protocol.BackToFront.ProjectModel;

namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  internal class VsAddProjectFolderAction : AddFolderAction
  {
    private readonly IVsProjectModelEditorInterop myProjectModelEditorInterop;

    public VsAddProjectFolderAction([NotNull] IProjectFolder parentFolder, [NotNull] string name,
      [NotNull] IShellLocks locks, IVsProjectModelEditorInterop projectModelEditorInterop)
      : base(parentFolder, name, null, locks)
    {
      myProjectModelEditorInterop = projectModelEditorInterop;
    }

    public override void Commit()
    {
      // When project host modifications are prevented, the commit returns without contacting the
      // interop.
      if (ProjectHostModifications.PreventModifications())
        return;
      var name = AddedProjectFolder.Name;
      var folderDescriptor = AddedProjectFolder.ToProjectFolderSearchDescriptor();
      var parentFolder = AddedProjectFolder.ParentFolder;
      // A folder added through this action must have a parent, and the assertion checks this
      // before the parent is described.
      Assertion.Assert(parentFolder != null, "parentFolder != null");
      var parentDescriptor = parentFolder.ToProjectFolderSearchDescriptor();
      var isWinJL = parentFolder.GetProject().IsWinJSProjectKind();
      // Write access is asserted just before the interop call, after all descriptors are built.
      this.Locks.AssertWriteAccessAllowed();
      myProjectModelEditorInterop.CommitAddFolder(parentDescriptor, folderDescriptor, isWinJL, name);
    }
  }
}
