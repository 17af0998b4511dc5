/*
 * Commits a rename through the Visual Studio frontend. Prepare snapshots the text of each file
 * being renamed and collects the root file's linked copies in other projects. Commit deletes those
 * links and asks the frontend to rename the root item. Depending on the result, it then either
 * gives items their old names back in the model or restores lost text. Finally it re-creates the
 * links in their folders and marks document text for the frontend. Prepare must run before Commit,
 * which relies on the snapshots and the list of linked files.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Storage;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectDocuments;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.TextControl;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  internal class VsRenameAction : RenameAction
  {
    [NotNull] private readonly IVsProjectModelEditorInterop myProjectModelEditorInterop;
    [NotNull] private readonly IProjectSearchDescriptor myProjectSearchDescriptor;
    /// <summary>
    /// Text of each renamed file, taken in Prepare; a failed frontend rename uses it to refill
    /// documents left empty.
    /// </summary>
    [NotNull] private readonly Dictionary<IProjectItem, string> myProjectItem2OldText = new Dictionary<IProjectItem, string>();
    /// <summary>
    /// Linked copies of the root file in projects other than misc-files projects; they are deleted
    /// before the rename and re-linked after it.
    /// </summary>
    [NotNull] private readonly List<IProjectFile> myLinkedFiles = new List<IProjectFile>();

    public VsRenameAction([NotNull] IProjectItem projectItem, string newName, bool renameDependant,[NotNull] DocumentManager documentManager, [NotNull] IVsProjectModelEditorInterop projectModelEditorInterop,
      [NotNull] IDocumentStorageHelpers documentOperations)
      : base(projectItem, newName, renameDependant)
    {
      myProjectModelEditorInterop = projectModelEditorInterop;
      DocumentManager = documentManager;
      DocumentOperations = documentOperations;
      
      // The owner project is captured here, before any rename changes the item. The cast throws if
      // the item's descriptor is not a project-item descriptor.
      var projectItemSearchDescriptor = (IProjectItemSearchDescriptor)projectItem.ToProjectModelElementSearchDescriptor();
      myProjectSearchDescriptor = projectItemSearchDescriptor.OwnerProject;
      Logger.LogMessage(LoggingLevel.VERBOSE, "VsRenameAction: {0}", projectItemSearchDescriptor);
    }

    [NotNull]
    public IDocumentStorageHelpers DocumentOperations { get; }
    [NotNull]
    public DocumentManager DocumentManager { get; }

    public override void Prepare()
    {
      foreach (var item in ProjectItemData.Keys.OfType<IProjectFile>())
      {
        var document = DocumentManager.GetOrCreateDocument(item);

        // Store the document content.
        myProjectItem2OldText.Add(item, document.GetText());
        // Stores the file's descriptor while its old name still holds; the failure branch of
        // Commit takes it back and clears it.
        item.CreateAndStoreProjectFileSearchDescriptorBeforeTransactionStarted();
      }
      

      var rootProjectItem = RootProjectItem;
      if (rootProjectItem is IProjectFile rootProjectFile)
      {
        // Excludes the root file itself and copies in misc-files projects, keeping only the links
        // that must be deleted and restored.
        var sharedFiles = rootProjectFile.GetSharedProjectFiles().Where(f => f.IsLinked && !f.Equals(rootProjectFile))
          .Where(f => !f.GetProject().IsMiscFilesProject()).ToList();
        myLinkedFiles.AddRange(sharedFiles);
      }

      // Base preparation runs last, so the snapshots hold the text from before it.
      base.Prepare();
    }

    public override void Commit()
    {
      // Computed before any link is deleted. It is null when the root is neither a file nor a
      // folder, and in that case re-linking below is skipped.
      var projectFileOrFolderSearchDescriptor =
        RootProjectItem.ToProjectModelElementSearchDescriptor() as IProjectFileOrFolderSearchDescriptor;
      
      var foldersWithLinkedFiles = new HashSet<IProjectFolder>();
      foreach (var linkedFile in myLinkedFiles)
      {
        foldersWithLinkedFiles.Add(linkedFile.ParentFolder);
        var project = linkedFile.GetProject().NotNull("project != null");
        myProjectModelEditorInterop.CommitDeleteElement(linkedFile.Location,
          new IProjectSearchDescriptor[] { project.ToProjectSearchDescriptor() });
      }

      var renameItemData = ProjectItemData[RootProjectItem];

      // The rename runs in the owner project captured in the constructor; a null or empty returned
      // path is taken as failure.
      var newLocationPath = myProjectModelEditorInterop.Rename(
        myProjectSearchDescriptor,
        RootProjectItem.ToProjectModelElementSearchDescriptor(), 
        renameItemData.NewLocation,
        renameItemData.OldLocation, 
        renameItemData.NewName);

      if (!string.IsNullOrEmpty(newLocationPath))
      {
        foreach (var keyValue in ProjectItemData)
        {
          var (projectItem, data) = keyValue;
          // On success, every item in ProjectItemData is given its recorded old name again through
          // Operations.
          Operations.DoRename(projectItem, data.OldName);
        }
      }
      else
      {
        foreach (var keyValue in myProjectItem2OldText)
        {
          var oldText = keyValue.Value;
          if (!string.IsNullOrEmpty(oldText))
          {
            var projectFile = keyValue.Key as IProjectFile;

            projectFile.TryGetAndClearProjectFileSearchDescriptorBeforeTransactionStarted();
            var document = DocumentManager.GetOrCreateDocument(projectFile);
            // Text is restored only into a document that is now empty. For example, a file
            // snapshotted as "class A {}" whose document now has length 0 gets that text inserted
            // at offset 0; a non-empty document is left as it is.
            if (document.GetTextLength() == 0)
            {
              document.InsertText(DocOffset.O, oldText);
              Logger.GetLogger<VsRenameAction>().Verbose($"Restore text for {projectFile.Name}");
            }
          }
        }
      }
      
      // Drops the root into each folder that held a deleted link, the same way the move action
      // re-links, using flag 32u.
      if (projectFileOrFolderSearchDescriptor != null)
      {
        foreach (var folder in foldersWithLinkedFiles)
        {
          myProjectModelEditorInterop.DragAndDrop(projectFileOrFolderSearchDescriptor, folder.ToProjectFolderSearchDescriptor(),
            32u);
        }
      }
      foreach (var file in myProjectItem2OldText.Keys.OfType<IProjectFile>())
      {
        // Ensure that document text is synced with VS after committing.
        if (file.GetDocument() is VsDocumentWhidbey doc)
        {
          var newtext = doc.GetText();
          // For each snapshotted file backed by a VsDocumentWhidbey, marks its current text as the
          // text to prefer when the frontend document data is set.
          doc.PreferThisTextOnSettingVSDOH(newtext);
        }
      }
    }
  }
}
