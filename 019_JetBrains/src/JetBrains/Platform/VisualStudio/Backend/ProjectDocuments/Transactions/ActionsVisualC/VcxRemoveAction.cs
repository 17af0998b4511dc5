/*
 * Removes a file or folder from a Visual C++ project through the editor interop. Prepare captures
 * search descriptors for the owning project and for the item before the base preparation runs.
 * Commit uses those stored descriptors, so Prepare must run before Commit.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.ActionsVisualC
{
  public class VcxRemoveAction : RemoveAction
  {
    [NotNull] private readonly IVcxProjectModelEditorInterop myVcxProjectModelEditorInterop;
    private IProjectSearchDescriptor myProjectDescriptor;
    private IProjectFileOrFolderSearchDescriptor myItemDescriptor;

    public VcxRemoveAction([NotNull] IProjectItem projectItem, [NotNull] IShellLocks locks,
      bool doRemoveSharedFiles, [NotNull] IVcxProjectModelEditorInterop vcxProjectModelEditorInterop)
      : base(projectItem, locks, doRemoveSharedFiles)
    {
      myVcxProjectModelEditorInterop = vcxProjectModelEditorInterop;
    }

    public override void Prepare()
    {
      // Capturing the descriptors here means Commit does not have to resolve ProjectItem or its
      // project again.
      myProjectDescriptor = ProjectItem.GetProject().NotNull("ProjectItem.GetProject()").ToProjectSearchDescriptor();
      myItemDescriptor = ProjectItem.ToFileOrFolderSearchDescriptor();

      base.Prepare();
    }

    public override void Commit()
    {
      myVcxProjectModelEditorInterop.Remove(myProjectDescriptor, myItemDescriptor);

      // Any exception from deleting a folder's location on disk is caught by CatchSilent, so it
      // cannot fail the commit.
      Logger.CatchSilent(() =>
      {
        // Legacy project model doesn't delete project folders, so we need to do it here.
        if (ProjectItem is IProjectFolder)
          ProjectItem.Location.Delete();
      });

      // The refresh runs only when the project is in show-all-files mode, the same as in the copy
      // action.
      if (myVcxProjectModelEditorInterop.IsShowAllFiles(myProjectDescriptor))
        myVcxProjectModelEditorInterop.Refresh();
    }
  }
}
