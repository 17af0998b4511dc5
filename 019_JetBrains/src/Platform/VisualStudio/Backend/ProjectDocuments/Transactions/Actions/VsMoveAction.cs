/*
 * Commits a move of a project item by letting the editor interop perform it from the item's
 * original place. Commit puts each tracked item back under its old parent and saves its files. It
 * tells the transaction manager not to save those files, detaches linked copies of a moved file
 * from other projects, and drags the item to its new parent. Finally it drags the item into each
 * folder that held a linked copy.
 */
namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  using System.Collections.Generic;
  using System.Linq;
  using JetBrains.Application.Threading;
  using JetBrains.DocumentManagers;
  using JetBrains.DocumentManagers.Transactions.Actions;
  using JetBrains.DocumentModel.Storage;
  using Platform.VisualStudio.Protocol.BackToFront.ProjectModel;
  using JetBrains.ProjectModel;
  using JetBrains.ProjectModel.Search;

  internal class VsMoveAction : MoveAction
  {
    /// <summary>
    /// Used only to mark the moved files so the document transaction commit does not save them.
    /// </summary>
    private readonly VsSolutionDocumentTransactionManager myVSSolutionDocumentTransactionManager;
    private readonly IVsProjectModelEditorInterop myProjectModelEditorInterop;
    public IDocumentStorageHelpers DocumentOperations { get; }

    public VsMoveAction(IProjectItem projectItem, IProjectFolder newParentItem, IDocumentStorageHelpers documentOperations, IShellLocks locks,
        VsSolutionDocumentTransactionManager vsSolutionDocumentTransactionManager,
        IVsProjectModelEditorInterop projectModelEditorInterop)
        : base(projectItem, newParentItem, locks)
    {
      myVSSolutionDocumentTransactionManager = vsSolutionDocumentTransactionManager;
      myProjectModelEditorInterop = projectModelEditorInterop;
      DocumentOperations = documentOperations;
    }

    public override void Commit()
    {
      foreach (var projectItem in myProjectItem2OldLocation.Keys)
      {
        ((ProjectItemBase) projectItem).DoMove(OldParentItem);
        projectItem.Accept(new MySaveFileVisitor(DocumentOperations));
      }

      // Don't save files if we're within a document transaction.
      myVSSolutionDocumentTransactionManager
          .DoNotSaveFilesWhenTransactionCommits(myProjectItem2OldLocation.Keys.OfType<IProjectFile>(), true);


      var initialProjectFile = InitialProjectItem as IProjectFile;
      // Holds the parent folders of linked copies in other projects. It stays empty when the moved
      // item is a folder.
      var failedFolders = new List<IProjectFolder>();

      if (initialProjectFile != null)
      {
        var projectSearches = new List<IProjectSearchDescriptor>();
        // Each linked copy other than the moved file has its folder recorded, even when its
        // project is null. For example, a file linked into two other projects yields two folders
        // and two descriptors, and a single CommitDeleteElement call detaches both.
        foreach (var file in initialProjectFile.GetSharedProjectFiles().Where(f => f.IsLinked))
        {
          if (initialProjectFile != file)
          {
            failedFolders.Add(file.ParentFolder);
            var sharedProject = file.GetProject();
            if (sharedProject != null)
              projectSearches.Add(sharedProject.ToProjectSearchDescriptor());
          }
        }

        if (projectSearches.Count > 0)
          myProjectModelEditorInterop.CommitDeleteElement(initialProjectFile.Location, projectSearches);
      }

      myProjectModelEditorInterop.DragAndDrop(
          InitialProjectItem.ToFileOrFolderSearchDescriptor(),
          NewParentItem.ToProjectFolderSearchDescriptor(),
          4u);

      // Only folders of type ProjectFolderImpl are re-linked. This pass uses a different flag
      // value from the main move above.
      var linkedProjectFolders = failedFolders.OfType<ProjectFolderImpl>();
      foreach (var projectFolder in linkedProjectFolders)
      {
        myProjectModelEditorInterop.DragAndDrop(
            InitialProjectItem.ToFileOrFolderSearchDescriptor(),
            projectFolder.ToProjectFolderSearchDescriptor(),
            32u);
      }
    }

    private class MySaveFileVisitor : RecursiveProjectVisitor
    {
      private readonly IDocumentStorageHelpers myDocumentOperations;

      public MySaveFileVisitor(IDocumentStorageHelpers documentOperations)
      {
        myDocumentOperations = documentOperations;
      }

      /// <summary>
      /// Saves the document of each file reached by the recursive visit. It skips invalid files,
      /// files with no project, the project's own project file and the solution file.
      /// </summary>
      public override void VisitProjectFile(IProjectFile projectFile)
      {
        base.VisitProjectFile(projectFile);

        if (!projectFile.IsValid())
          return;

        var project = projectFile.GetProject();
        if (project == null)
          return;
        if (project.ProjectFile == projectFile)
          return;

        if ((projectFile.GetSolution().SolutionFile == projectFile))
          return;

        myDocumentOperations.SaveDocument(projectFile.GetDocument());
      }
    }
  }
}
