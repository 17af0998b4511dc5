/*
 * Declares a factory of transaction actions that edit a project's files and folders: add, rename,
 * copy, move, remove, and file property edits. IsApplicable lets a caller check whether an
 * implementation fits a project's properties before requesting actions from it.
 */
using JetBrains.Annotations;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Properties;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions
{
  public interface IVsFilesAndFoldersEditor
  {
    bool IsApplicable(IProjectProperties projectProperties);
    AddFileAction CreateAddFileAction(IProjectFolder parentFolder, VirtualFileSystemPath location, FileCreationParameters parameters, IFileCreationContext context);
    /// <summary>
    /// folderPath may be null, as annotated; the folder name is passed separately.
    /// </summary>
    AddFolderAction CreateAddFolderAction(IProjectFolder parentFolder, string name, [CanBeNull] VirtualFileSystemPath folderPath);
  
    RenameAction CreateRenameAction(IProjectItem projectItem, string newName, bool renameDependant);
    CopyAction CreateCopyAction(IProjectItem projectItem, IProjectFolder newParentItem);
    MoveAction CreateMoveAction(IProjectItem projectItem, IProjectFolder newParentItem);
    RemoveAction CreateRemoveAction(IProjectItem projectItem, bool doRemoveSharedFiles);
    EditFilePropertiesAction CreateEditFilePropertiesAction(IProjectFile projectFile,
      System.Action<IProjectFileProperties> editPropertiesAction);
  }
}
