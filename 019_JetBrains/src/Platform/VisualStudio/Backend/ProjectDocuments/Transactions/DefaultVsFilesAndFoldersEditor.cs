using System;
using JetBrains.Annotations;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.DocumentModel.Storage;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Properties;
using JetBrains.Application.Threading;
using JetBrains.Util;
using Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions;


using Platform.VisualStudio.Protocol.BackToFront.ProjectModel;
using IVisualStudioToBackendInterop = Platform.VisualStudio.Protocol.FrontToBack.IVisualStudioToBackendInterop;
using JetBrains.ProjectModel.Search;
using ProjectUpdateReason = Platform.VisualStudio.Protocol.FrontToBack.ProjectUpdateReason;

namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions
{
  /// <summary>
  /// This is the fallback editor for project file and folder changes. Every action it creates is
  /// routed through the host editor interop, and being applicable to every project, it lets
  /// subclasses narrow the choice by overriding IsApplicable.
  /// </summary>
  [SolutionProjectModelExtension]
  public class DefaultVsFilesAndFoldersEditor : IVsFilesAndFoldersEditor
  {
    protected readonly DocumentManager myDocumentManager;
    protected readonly IDocumentStorageHelpers myDocumentOperations;
    protected readonly ISolutionExplorer mySolutionExplorer;
    protected readonly IShellLocks myLocks;
    private readonly VsSolutionDocumentTransactionManager myVSSolutionDocumentTransactionManager;

    protected readonly IVsProjectModelEditorInterop myProjectModelEditorInterop;

    public DefaultVsFilesAndFoldersEditor(
      DocumentManager documentManager, 
      IDocumentStorageHelpers documentOperations, 
      ISolutionExplorer solutionExplorer,
      IShellLocks locks,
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
    /// Is this editor applicable?
    /// </summary>
    /// <param name="projectProperties">Project properties of the current project.</param>
    /// <returns>
    /// <c>true</c>, if the edit is applicable.
    /// </returns>
    public virtual bool IsApplicable(IProjectProperties projectProperties)
    {
      // This always returns true, so this editor accepts any project unless a subclass overrides
      // it.
      return true;
    }

    /// <summary>
    /// Creates an action to add a file.
    /// </summary>
    /// <param name="parentFolder">The parent folder</param>
    /// <param name="location">The file location</param>
    /// <param name="parameters">The additional parameters</param>
    public virtual AddFileAction CreateAddFileAction(IProjectFolder parentFolder, FileSystemPath location, FileCreationParameters parameters, IFileCreationContext context)
    {
      return new VsAddFileAction(parentFolder, location, myDocumentOperations, parameters, myProjectModelEditorInterop);
    }

    /// <summary>
    /// Creates an action to add a folder.
    /// </summary>
    /// <param name="parentFolder">The parent folder</param>
    /// <param name="name">The folder name</param>
    /// <param name="folderPath">The (optional) folder path</param>
    public virtual AddFolderAction CreateAddFolderAction(IProjectFolder parentFolder, string name, [CanBeNull] FileSystemPath folderPath)
    {
      // A folder path is accepted only when its directory equals the parent folder's location. The
      // new folder must then sit physically under its parent, so a null path or a path directly
      // inside the parent both pass, and anything else throws.
      if (folderPath != null && folderPath.Directory != parentFolder.Location)
        throw new InvalidOperationException("Creation of virtual folders is not supported");
      return new VsAddProjectFolderAction(parentFolder, name, myLocks, myProjectModelEditorInterop);
    }

    /// <summary>
    /// Creates an action to rename project item. 
    /// </summary>
    /// <param name="projectItem">The project item to rename.</param>
    /// <param name="newName">The new name.</param>
    public virtual RenameAction CreateRenameAction(IProjectItem projectItem, string newName)
    {
      return new VsRenameAction(projectItem, newName, myDocumentManager, myLocks, myProjectModelEditorInterop);
    }

    /// <summary>
    /// Creates an action to copy a project item.
    /// </summary>
    /// <param name="projectItem">The project item to copy.</param>
    /// <param name="newParentItem">The new parent folder.</param>
    public virtual CopyAction CreateCopyAction(IProjectItem projectItem, IProjectFolder newParentItem)
    {
      // Only a file named exactly SharePointProjectItem.spdata, compared case-insensitively, gets
      // special copy handling. Folders and every other file go to the plain VsCopyAction below.
      if (projectItem is IProjectFile && projectItem.Name.Equals("SharePointProjectItem.spdata", StringComparison.OrdinalIgnoreCase))
      {
        // The target project is checked before the source project. When both are SharePoint
        // workflow projects, the "To" action wins and the "From" branch never runs.
        if (newParentItem.GetProject().IsSharepointWorkflow())
        {
          return new VsCopySharePointProjectItemSpdataToAction((IProjectFile)projectItem, newParentItem, myDocumentManager, myLocks, myDocumentOperations, myProjectModelEditorInterop);
        }
        if (projectItem.GetProject().IsSharepointWorkflow())
        {
          return new VsCopySharePointProjectItemSpdataFromAction((IProjectFile)projectItem, newParentItem, myDocumentManager, myLocks, myDocumentOperations, myProjectModelEditorInterop);
        }
      }
      return new VsCopyAction(projectItem, newParentItem, myDocumentManager, myLocks, myProjectModelEditorInterop, myDocumentOperations);
    }

    /// <summary>
    /// Creates an action to remove a project item.
    /// </summary>
    /// <param name="projectItem">The project item to remove.</param>
    /// <param name="doRemoveSharedFiles">Whether to delete shared files, too</param>
    public virtual RemoveAction CreateRemoveAction(IProjectItem projectItem, bool doRemoveSharedFiles)
    {
      return new VsRemoveAction(projectItem, myLocks, doRemoveSharedFiles, myProjectModelEditorInterop);
    }

    /// <summary>
    /// Creates an action to move a project item.
    /// </summary>
    /// <param name="projectItem">The project item to move.</param>
    /// <param name="newParentItem">The new parent folder.</param>
    public virtual MoveAction CreateMoveAction(IProjectItem projectItem, IProjectFolder newParentItem)
    {
      // Only the move action receives the solution document transaction manager. None of the other
      // actions created here get it.
      return new VsMoveAction(projectItem, newParentItem, myDocumentOperations, myLocks, myVSSolutionDocumentTransactionManager, myProjectModelEditorInterop);
    }

    /// <summary>
    /// Unlike the other factory methods, this one is not virtual, so subclasses cannot replace how
    /// file property edits are created.
    /// </summary>
    public EditFilePropertiesAction CreateEditFilePropertiesAction(IProjectFile projectFile, Action<IProjectFileProperties> editPropertiesAction)
    {
      return new VsEditFilePropertiesAction(projectFile, editPropertiesAction, myLocks, myProjectModelEditorInterop);
    }
  }

  /// <summary>
  /// This wraps an MSBuild properties editor and, after each successful write or removal, asks the
  /// host to reload the project's properties so the host's view of the project matches the edited
  /// build file.
  /// </summary>
  public class VsMsBuildPropertiesEditorWithBackendInterop : EditMsBuildPropertiesAction
  {
    private readonly IMsBuildPropertiesEditor myPropertiesEditor;
    private readonly IProjectSearchDescriptor myProjectDescriptor;
    private readonly IVisualStudioToBackendInterop myBackendInterop;

    public VsMsBuildPropertiesEditorWithBackendInterop([NotNull] IMsBuildPropertiesEditor propertiesEditor,
      IProjectSearchDescriptor projectDescriptor, IVisualStudioToBackendInterop backendInterop)
    {
      myPropertiesEditor = propertiesEditor;
      myProjectDescriptor = projectDescriptor;
      myBackendInterop = backendInterop;
    }

    [CanBeNull]
    public override string TryGetValue(string propertyName)
    {
      // Reads go straight to the wrapped editor and never trigger a project update. This may
      // return null when the property is absent.
      return myPropertiesEditor.TryGetValue(propertyName);
    }

    public override bool TryRemoveProperty(string propertyName)
    {
      var result = myPropertiesEditor.TryRemoveProperty(propertyName);
      return RequestUpdateProjectPropertiesIfNecessary(result);
    }

    /// <summary>
    /// This returns its argument unchanged, so the caller's result is exactly the inner editor's
    /// result, with the host refresh as a side effect.
    /// </summary>
    private bool RequestUpdateProjectPropertiesIfNecessary(bool result)
    {
      // A refresh is requested only when the underlying editor reports that it changed something.
      // A failed or no-op set or remove leaves the project alone. The request is fire-and-forget:
      // the returned task is not awaited, so this method returns before the host has re-read the
      // project.
      if (result)
        myBackendInterop.UpdateProjectsAsync(new[] { myProjectDescriptor }, ProjectUpdateReason.ProjectProperties);

      return result;
    }

    public override bool SetProperty(string propertyName, string propertyValue)
    {
      var result = myPropertiesEditor.SetProperty(propertyName, propertyValue);
      return RequestUpdateProjectPropertiesIfNecessary(result);
    }
  }
}
