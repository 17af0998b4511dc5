/*
 * Commits removal of a project item with one frontend delete at its location. The delete covers
 * the owning project and, for a file whose shared copies are also removed, every project those
 * copies belong to.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectDocuments;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  internal class VsRemoveAction : RemoveAction
  {
    [NotNull] public IVsProjectModelEditorInterop ProjectModelEditorInterop { get; }

    public VsRemoveAction([NotNull] IProjectItem projectItem, [NotNull] IShellLocks locks, bool doRemoveSharedFiles,
      [NotNull] IVsProjectModelEditorInterop projectModelEditorInterop)
      : base(projectItem, locks, doRemoveSharedFiles)
    {
      ProjectModelEditorInterop = projectModelEditorInterop;
    }

    public override void Commit()
    {
      var projects = new List<IProjectSearchDescriptor>
      {
        Project.ToProjectSearchDescriptor()
      };
      // A folder, or a call with doRemoveSharedFiles false, is deleted only from the owning
      // project. Projects from ItemsAndProjects are appended without a duplicate check.
      if (ProjectItem is IProjectFile && DoRemoveSharedFiles)
        foreach (var itemAndProject in ItemsAndProjects)
          projects.Add(itemAndProject.Value.ToProjectSearchDescriptor());

      ProjectModelEditorInterop.CommitDeleteElement(Location, projects);
    }
  }
}
