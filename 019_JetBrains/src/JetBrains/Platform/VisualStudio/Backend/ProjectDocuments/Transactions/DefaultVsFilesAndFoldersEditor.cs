/*
 * Builds the Visual Studio–specific transaction action for each kind of project-model edit: adding
 * a file or folder, renaming, copying, removing, editing file properties and moving. Each Create
 * method only constructs an action object and hands it the services injected in the constructor,
 * so the editor holds no state beyond those references. All the Create methods except
 * CreateEditFilePropertiesAction are virtual, and so is IsApplicable, so a subclass can replace
 * how individual actions are built.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.DocumentModel.Storage;
using JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectDocuments;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Properties;
using JetBrains.Util;
using CopyAction = JetBrains.DocumentManagers.Transactions.Actions.CopyAction;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions
{
  [SolutionProjectModelExtension]
  public class DefaultVsFilesAndFoldersEditor : IVsFilesAndFoldersEditor
  {
    protected readonly DocumentManager myDocumentManager;
    protected readonly IDocumentStorageHelpers myDocumentOperations;
    protected readonly ISolutionExplorerInterop mySolutionExplorer;
    protected readonly IShellLocks myLocks;
    /// <summary>
    /// Unlike the other fields, this one is private and is used only by CreateMoveAction.
    /// </summary>
    private readonly VsSolutionDocumentTransactionManager myVSSolutionDocumentTransactionManager;
    protected readonly IVsProjectModelEditorInterop myProjectModelEditorInterop;

    // MelbeTra disable once TooManyArguments
    public DefaultVsFilesAndFoldersEditor(DocumentManager documentManager,
      IDocumentStorageHelpers documentOperations,
      ISolutionExplorerInterop solutionExplorer, IShellLocks locks,
      VsSolutionDocumentTransactionManager vsSolutionDocumentTransactionManager,
      IVsProjectModelEditorInterop projectModelEditorInterop)
    {
      myDocumentManager = documentManager;
      myDocumentOperations = documentOperations;
      mySolutionExplorer = solutionExplorer;
      myLocks = locks;
      myVSSolutionDocumentTransactionManager = vsSolutionDocumentTransactionManager;
      myProjectModelEditorInterop = projectModelEditorInterop;
    }

    /// <summary>
    /// Returns true whatever the project properties are, so a subclass that wants to serve only
    /// some projects must override this.
    /// </summary>
    public virtual bool IsApplicable(IProjectProperties projectProperties)
    {
      return true;
    }

    public virtual JetBrains.DocumentManagers.Transactions.Actions.AddFileAction CreateAddFileAction(IProjectFolder parentFolder, VirtualFileSystemPath location,
      FileCreationParameters parameters, IFileCreationContext context)
    {
      return new VsAddFileAction(parentFolder, location, myDocumentOperations, parameters, myProjectModelEditorInterop);
    }

    public virtual AddFolderAction CreateAddFolderAction(IProjectFolder parentFolder, string name, [CanBeNull] VirtualFileSystemPath folderPath)
    {
      // A null folderPath skips the check; otherwise the folder must sit directly inside its
      // parent's location, e.g. parent at C:\a with folderPath C:\b\x has Directory C:\b, which
      // differs from C:\a, so this throws.
      if (folderPath != null && folderPath.Directory != parentFolder.Location)
        throw new InvalidOperationException("Creation of virtual folders is not supported");

      // folderPath is not passed on, so the action is built only from the parent folder and the
      // name.
      return new VsAddProjectFolderAction(parentFolder, name, myLocks, myProjectModelEditorInterop);
    }

    public virtual RenameAction CreateRenameAction(IProjectItem projectItem, string newName, bool renameDependant)
    {
      return new VsRenameAction(projectItem, newName, renameDependant, myDocumentManager, myProjectModelEditorInterop, myDocumentOperations);
    }

    public virtual CopyAction CreateCopyAction(IProjectItem projectItem, IProjectFolder newParentItem)
    {
      // Only files qualify, and the name match ignores case, so "sharepointprojectitem.spdata" is
      // also caught.
      if (projectItem is IProjectFile && projectItem.Name.Equals("SharePointProjectItem.spdata", StringComparison.OrdinalIgnoreCase))
      {
        // The destination project is checked first, so if both projects are SharePoint workflows
        // the "To" action is used; if neither is, control falls through to the generic copy below.
        if (newParentItem.GetProject().IsSharepointWorkflow())
          return new VsCopySharePointProjectItemSpdataToAction((IProjectFile)projectItem, newParentItem, myDocumentManager, myLocks, myDocumentOperations, myProjectModelEditorInterop);
        else if (projectItem.GetProject().IsSharepointWorkflow())
          return new VsCopySharePointProjectItemSpdataFromAction((IProjectFile)projectItem, newParentItem, myDocumentManager, myLocks, myDocumentOperations, myProjectModelEditorInterop);
      }
      // Every other item, including folders and .spdata files between non-workflow projects, gets
      // the plain copy action.
      return new VsCopyAction(projectItem, newParentItem, myDocumentManager, myLocks, myProjectModelEditorInterop, myDocumentOperations);
    }

    public virtual RemoveAction CreateRemoveAction(IProjectItem projectItem, bool doRemoveSharedFiles)
    {
      return new VsRemoveAction(projectItem, myLocks, doRemoveSharedFiles, myProjectModelEditorInterop);
    }

    /// <summary>
    /// Not virtual, so subclasses cannot override how property edits are built.
    /// </summary>
    public EditFilePropertiesAction CreateEditFilePropertiesAction(IProjectFile projectFile, Action<IProjectFileProperties> editPropertiesAction)
    {
      return new VsEditFilePropertiesAction(projectFile, editPropertiesAction, myLocks, myProjectModelEditorInterop);
    }

    public virtual MoveAction CreateMoveAction(IProjectItem projectItem, IProjectFolder newParentItem)
    {
      // The move action is the only one given the solution document transaction manager.
      return new VsMoveAction(projectItem, newParentItem, myDocumentOperations, myLocks, myVSSolutionDocumentTransactionManager, myProjectModelEditorInterop);
    }
  }
}
