/*
 * Removes a project item from a Visual C++ project through the vcx project model editor interop.
 * Commit asks the interop to remove the item, and deletes the folder from disk when the item is a
 * folder. It then refreshes the view when show-all-files is on.
 */
using System;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Platform.VisualStudio.Protocol.BackToFront.ProjectModel;

#nullable enable
namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.ActionsVisualC
{
  public class VcxRemoveAction : RemoveAction
  {
    private readonly IVcxProjectModelEditorInterop myVcxProjectModelEditorInterop;

    public VcxRemoveAction(
      IProjectItem projectItem,
      IShellLocks locks,
      bool doRemoveSharedFiles,
      IVcxProjectModelEditorInterop vcxProjectModelEditorInterop)
      : base(projectItem, locks, doRemoveSharedFiles)
    {
      this.myVcxProjectModelEditorInterop = vcxProjectModelEditorInterop;
    }

    public override void Commit()
    {
      IProjectSearchDescriptor descriptor = Assertion.NotNull<IProject>(this.ProjectItem.GetProject()).ToProjectSearchDescriptor();
      this.myVcxProjectModelEditorInterop.Remove(descriptor, this.ProjectItem.ToFileOrFolderSearchDescriptor());
      // Any exception from deleting the folder is caught by Logger.CatchSilent, so a failed delete
      // does not stop the refresh step. Files are not deleted here.
      Logger.CatchSilent((Action) (() =>
      {
        if (!(this.ProjectItem is IProjectFolder))
          return;
        FileSystemPathEx.Delete(this.ProjectItem.Location);
      }));
      // The refresh runs only when show-all-files is on for the item's project.
      if (!this.myVcxProjectModelEditorInterop.IsShowAllFiles(descriptor))
        return;
      this.myVcxProjectModelEditorInterop.Refresh();
    }
  }
}
