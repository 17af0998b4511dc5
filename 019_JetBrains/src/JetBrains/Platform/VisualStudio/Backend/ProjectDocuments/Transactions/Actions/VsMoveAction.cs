/*
 * Commits a move of a project item through the Visual Studio frontend. Items the base action moved
 * are put back under their old parent and saved, and the transaction manager is told not to save
 * those files again. Linked copies of a moved file are removed from their projects. The frontend
 * then drag-and-drops the item into the new folder, and again into each folder that held one of
 * the removed links.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.DocumentModel.Storage;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectDocuments;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  internal class VsMoveAction : MoveAction
  {
    [NotNull] private readonly VsSolutionDocumentTransactionManager myVSSolutionDocumentTransactionManager;
    [NotNull] private readonly IVsProjectModelEditorInterop myProjectModelEditorInterop;
    [NotNull] public IDocumentStorageHelpers DocumentOperations { get; }

    public VsMoveAction([NotNull] IProjectItem projectItem, [NotNull] IProjectFolder newParentItem,
      [NotNull] IDocumentStorageHelpers documentOperations, [NotNull] IShellLocks locks,
      [NotNull] VsSolutionDocumentTransactionManager vsSolutionDocumentTransactionManager,
      [NotNull] IVsProjectModelEditorInterop projectModelEditorInterop)
      : base(projectItem, newParentItem, locks)
    {
      myVSSolutionDocumentTransactionManager = vsSolutionDocumentTransactionManager;
      myProjectModelEditorInterop = projectModelEditorInterop;
      DocumentOperations = documentOperations;
    }

    public override void Commit()
    {
      // MoveAction and LinkedItem relocation.
      // Link file position must be changed inside VsMoveAction
      // If we modify file positions first, then IVsProjectModelEditorInterop.DragAndDrop will fail.
      // So just modify file positions, then issue DragAndDrop commands.

      foreach (var projectItem in myProjectItem2OldLocation.Keys)
      {
        // Returns the item to its old parent so the frontend's drag-and-drop finds it there;
        // Accept then saves the files under it through the visitor below.
        projectItem.DoMove(OldParentItem);
        projectItem.Accept(new MySaveFileVisitor(DocumentOperations));
      }

      // These files were just saved, so the transaction commit is told not to save them a second
      // time.
      myVSSolutionDocumentTransactionManager.DoNotSaveFilesWhenTransactionCommits("Moving file",
        myProjectItem2OldLocation.Keys.OfType<IProjectFile>().ToList(), shouldStore: true);

      var projectFile = InitialProjectItem as IProjectFile;
      var foldersWithDeletedLinkedFiles = new List<IProjectFolder>();
      if (projectFile != null)
      {
        var linkedFilesSearchDescriptors = new List<IProjectSearchDescriptor>();
        // Only other linked copies count; the moved file itself is skipped.
        foreach (var sharedFile in projectFile.GetSharedProjectFiles().Where(f => f.IsLinked))
        {
          if (projectFile != sharedFile)
          {
            // The folder is recorded even when the copy has no project; no delete is sent for such
            // a copy, but its folder still gets the drag-and-drop below.
            foldersWithDeletedLinkedFiles.Add(sharedFile.ParentFolder);
            var project = sharedFile.GetProject();
            if (project != null)
              linkedFilesSearchDescriptors.Add(project.ToProjectSearchDescriptor());
          }
        }

        // One call removes the link entries from all collected projects; when none were collected,
        // nothing is sent.
        if (linkedFilesSearchDescriptors.Count > 0)
          myProjectModelEditorInterop.CommitDeleteElement(projectFile.Location, linkedFilesSearchDescriptors);
      }

      myProjectModelEditorInterop.DragAndDrop(InitialProjectItem.ToFileOrFolderSearchDescriptor(),
        NewParentItem.ToProjectFolderSearchDescriptor(), 4u);
      // Only folders of type ProjectFolderImpl get the item dropped back in, re-creating the links
      // deleted above.
      foreach (var linkedFolder in foldersWithDeletedLinkedFiles.OfType<ProjectFolderImpl>())
      {
        myProjectModelEditorInterop.DragAndDrop(InitialProjectItem.ToFileOrFolderSearchDescriptor(),
          linkedFolder.ToProjectFolderSearchDescriptor(), 32u);
      }
    }

    /// <summary>
    /// Saves the documents of project files it visits, skipping invalid files, files with no
    /// project, a project's own project file and the solution file.
    /// </summary>
    private class MySaveFileVisitor : RecursiveProjectVisitor
    {
      [NotNull] private readonly IDocumentStorageHelpers myDocumentOperations;

      public MySaveFileVisitor([NotNull] IDocumentStorageHelpers documentOperations)
      {
        myDocumentOperations = documentOperations;
      }

      public override void VisitProjectFile(IProjectFile projectFile)
      {
        // The base visit runs before the checks, so it also happens for files that are skipped.
        base.VisitProjectFile(projectFile);
        if (!projectFile.IsValid())
          return;

        var project = projectFile.GetProject();
        if (project == null)
          return;

        if (project.ProjectFile == projectFile)
          return;

        if (projectFile.GetSolution().SolutionFile == projectFile)
          return;

        myDocumentOperations.SaveDocument(projectFile.GetDocument());
      }
    }
  }
}
