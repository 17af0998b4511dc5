/*
 * Commits removal of a project item by asking the editor interop to delete the element at Location
 * from a list of projects. The list always starts with the item's own project. When the item is a
 * file and shared files are to be removed, the project of each ItemsAndProjects entry is appended,
 * so one call removes every copy.
 */
namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  using System.Collections.Generic;
  using JetBrains.Application.Threading;
  using JetBrains.DocumentManagers.Transactions.Actions;
  using Platform.VisualStudio.Protocol.BackToFront.ProjectModel;
  using JetBrains.ProjectModel;
  using JetBrains.ProjectModel.Search;

  internal class VsRemoveAction : RemoveAction
  {
    public IVsProjectModelEditorInterop ProjectModelEditorInterop { get; }

    public VsRemoveAction(IProjectItem projectItem, IShellLocks locks, bool doRemoveSharedFiles, IVsProjectModelEditorInterop projectModelEditorInterop)
        : base(projectItem, locks, doRemoveSharedFiles)
    {
      ProjectModelEditorInterop = projectModelEditorInterop;
    }

    public override void Commit()
    {
      var searchDescriptors = new List<IProjectSearchDescriptor> { Project.ToProjectSearchDescriptor() };
      if (ProjectItem is IProjectFile && DoRemoveSharedFiles)
      {
        foreach (var pair in ItemsAndProjects)
          searchDescriptors.Add(pair.Value.ToProjectSearchDescriptor());
      }

      ProjectModelEditorInterop.CommitDeleteElement(Location, searchDescriptors);
    }
  }
}
