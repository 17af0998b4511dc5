/*
 * Renames a project item through the editor interop while preserving the file's text and its links
 * in other projects. Prepare caches the file's text and its linked copies before the base prepare
 * runs. Commit detaches those copies, asks the interop to rename the item, and renames it back to
 * OldName if the interop returns a non-empty result. It then restores the cached text into an
 * empty document and re-links the file into the folders that held copies.
 */
namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  using System.Collections.Generic;
  using System.Linq;
  using JetBrains.Application.Threading;
  using JetBrains.Diagnostics;
  using JetBrains.DocumentManagers;
  using JetBrains.DocumentManagers.Transactions.Actions;
  using JetBrains.DocumentModel;
  using Platform.VisualStudio.Protocol.BackToFront.ProjectModel;
  using JetBrains.ProjectModel;
  using JetBrains.ProjectModel.Search;
  using JetBrains.Util;

  internal class VsRenameAction : RenameAction
  {
    private readonly IVsProjectModelEditorInterop myProjectModelEditorInterop;
    /// <summary>
    /// Captured in Prepare and stays null for folders, in which case the text restore in Commit
    /// does nothing.
    /// </summary>
    private string myOldText;
    /// <summary>
    /// Starts as an empty list, so Commit detaches nothing when the item is not a file.
    /// </summary>
    private IEnumerable<IProjectFile> mySharedProjectFiles;

    protected readonly IProjectItemSearchDescriptor OldProjectItemSearchDescriptor;
    public DocumentManager DocumentManager { get; private set; }

    public VsRenameAction(IProjectItem projectItem, string newName, DocumentManager documentManager, IShellLocks locks,
        IVsProjectModelEditorInterop projectModelEditorInterop)
        : base(projectItem, newName, locks)
    {
      myProjectModelEditorInterop = projectModelEditorInterop;
      DocumentManager = documentManager;
      mySharedProjectFiles = new List<IProjectFile>();
      var searchDescriptor = projectItem.ToProjectModelElementSearchDescriptor();

      // Taken in the constructor, so OwnerProject used in Commit comes from the item's state
      // before the rename.
      OldProjectItemSearchDescriptor = searchDescriptor as IProjectItemSearchDescriptor;
      Assertion.Assert(OldProjectItemSearchDescriptor != null, "wrong ProjectModelElementSearchDescriptor for ProjectItem");
    }

    public override void Prepare()
    {
      // Cache old file text, to replace later, because after project renaming document content becomes empty
      var projectFile = ProjectItem as IProjectFile;
      if (projectFile != null)
      {
        var document = DocumentManager.GetOrCreateDocument(projectFile);
        myOldText = document.GetText();
      }

      // preserve linked files
      var originalProjectFile = ProjectItem as IProjectFile;
      if (originalProjectFile != null)
      {
        // Where is lazy, so the linked copies are actually enumerated in Commit, not here, and
        // reflect the model at that point.
        mySharedProjectFiles = originalProjectFile.GetSharedProjectFiles().Where(f => f.IsLinked && !Equals(f, originalProjectFile));
      }

      base.Prepare();
    }

    public override void Commit()
    {
      var failedFolders = new List<IProjectFolder>();

      // Convert linked files to new projects
      foreach (var file in mySharedProjectFiles)
      {
        failedFolders.Add(file.ParentFolder);
        // A linked copy without a project fails this assertion. Each copy is detached from its own
        // project in a separate call.
        var project = file.GetProject().AssertNotNull("project != null");

        myProjectModelEditorInterop.CommitDeleteElement(file.Location, new[] { project.ToProjectSearchDescriptor() });
      }

      // perform rename
      var projectSearchDescriptor = OldProjectItemSearchDescriptor.OwnerProject;
      Assertion.Assert(projectSearchDescriptor != null, "projectSearchDescriptor is null");

      var itemToRenameSearchDescriptor = ProjectItem.ToProjectModelElementSearchDescriptor();

      var transactionInitializer = myProjectModelEditorInterop.Rename(
          projectSearchDescriptor, itemToRenameSearchDescriptor, ProjectItem.Location, OldLocation, NewName);

      // A non-empty string returned by Rename leads to renaming the item in the model back to
      // OldName.
      if (!string.IsNullOrEmpty(transactionInitializer))
      {
        Operations.DoRename(ProjectItem, OldName);
      }

      if (!string.IsNullOrEmpty(myOldText))
      {
        // set old text, do it before (maybe) opening of new file
        var projectFile = ProjectItem as IProjectFile;
        Assertion.Assert(projectFile != null, "This must be a project file");
        var document = DocumentManager.GetOrCreateDocument(projectFile);
        // Text is restored only if the document came back empty. For example, cached text "abc" in
        // a zero-length document is inserted at offset 0, while non-empty content is left as it
        // is.
        if (document.GetTextLength() == 0)
          document.ReplaceText(new TextRange(0, 0), myOldText);
      }

      // Convert linked files to new projects
      var linkedProjectFolders = failedFolders.OfType<ProjectFolderImpl>();
      // Each ProjectFolderImpl that held a linked copy gets the renamed item dragged into it,
      // using the same flag as the re-link pass in VsMoveAction.
      foreach (var projectFolder in linkedProjectFolders)
      {
        myProjectModelEditorInterop.DragAndDrop(
            ProjectItem.ToFileOrFolderSearchDescriptor(),
            projectFolder.ToProjectFolderSearchDescriptor(),
            32u);
      }
    }
  }
}
