// Stand-in for the platform's editor of the project model where no host edits the projects: each change is made by an
// action that the editor creates (a derived editor creates its own), prepared, executed on the model and committed. A
// folder is added where the parent holds no item of its name; an item moves into another folder of its project.
using System;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.DocumentManagers.Transactions.StandaloneActions;
using JetBrains.DocumentModel.Storage;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.DocumentManagers.Transactions
{
  /// <summary>
  /// Only Rename, RemoveReference and RemoveNugetPackage run actions here; the other factories are
  /// declared but never called in this class. Run calls prepare, then execute while holding the
  /// solution's write lock, then commit, so an exception in prepare stops before the model changes,
  /// and only execute is locked. CanAddFolder matches existing names ignoring case, so "Src" blocks
  /// "src". CanMove rejects a null target folder. Both return true exactly when they leave reason
  /// null.
  /// </summary>
  public abstract class StandaloneProjectModelEditor
  {
    /// <summary>The transaction manager is for reading only.</summary>
    protected StandaloneProjectModelEditor(ISolution solution, DocumentManager documentManager, IDocumentStorageHelpers documentOperations,
      IProjectModelTransactionManager projectModelTransactionManager, IModuleReferenceResolveManager moduleReferenceResolveManager)
    {
      Solution = solution;
      Manager = documentManager;
      DocumentOperations = documentOperations;
      ModuleReferenceResolveManager = moduleReferenceResolveManager;
    }

    protected ISolution Solution { get; }
    protected IShellLocks Locks => Solution.Locks;
    protected DocumentManager Manager { get; }
    protected IDocumentStorageHelpers DocumentOperations { get; }
    protected IModuleReferenceResolveManager ModuleReferenceResolveManager { get; }

    /// <summary>Renames the item (and the files that depend on it, when asked).</summary>
    public void Rename(IProjectItem projectItem, string newName, bool renameDependant)
    {
      var action = CreateRenameAction(projectItem, newName, renameDependant);
      Run(action.Prepare, action.Execute, action.Commit);
    }

    public void RemoveReference(IProjectToModuleReference referenceToRemove)
    {
      var action = CreateRemoveReferenceAction(referenceToRemove);
      Run(action.Prepare, action.Execute, action.Commit);
    }

    public void RemoveNugetPackage(IProjectToPackageReferenceSearchDescriptor referenceToRemove)
    {
      var action = CreateRemoveNugetAction(referenceToRemove);
      Run(action.Prepare, action.Execute, action.Commit);
    }

    private void Run(Action prepare, Action execute, Action commit)
    {
      prepare();
      using (Locks.UsingWriteLock())
        execute();
      commit();
    }

    public virtual bool CanAddFolder(IProjectFolder parentFolder, string name, VirtualFileSystemPath folderPath, out string reason)
    {
      reason = parentFolder.GetSubItems().Any(item => string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase))
        ? "The folder already holds an item named " + name
        : null;
      return reason == null;
    }

    public virtual bool CanMove(IProjectItem projectItem, IProjectFolder newParentItem, out string reason)
    {
      reason = newParentItem == null ? "No folder to move to"
        : !Equals(newParentItem.GetProject(), projectItem.GetProject()) ? "The folder is in another project"
        : null;
      return reason == null;
    }

    public abstract bool CanEditProjectMsBuildProperties(IProject project, out string reason);

    protected abstract AddFileAction CreateAddFileAction(IProjectFolder parentFolder, VirtualFileSystemPath location, FileCreationParameters parameters,
      IFileCreationContext context);

    protected abstract EditFilePropertiesAction CreateEditFilePropertiesAction(IProjectFile projectFile, Action<IProjectFileProperties> editPropertiesAction);

    protected abstract AddFolderAction CreateAddFolderAction(IProjectFolder parentFolder, string name, VirtualFileSystemPath folderPath,
      IFolderCreationContext context);

    protected abstract RenameAction CreateRenameAction(IProjectItem projectItem, string newName, bool renameDependant);

    protected abstract CopyAction CreateCopyAction(IProjectItem projectItem, IProjectFolder newParentItem, IItemModificationContext context);

    protected abstract MoveAction CreateMoveAction(IProjectItem projectItem, IProjectFolder newParentItem, IItemModificationContext context);

    protected virtual RemoveAction CreateRemoveAction(IProjectItem projectItem, bool doRemoveSharedFiles) =>
      new StandaloneRemoveAction(projectItem, Locks, doRemoveSharedFiles);

    protected abstract AddReferenceAction CreateAddReferenceAction(IProject project, IModule referenceToAdd, TargetFrameworkId targetFrameworkId,
      IReferenceCreationContext context);

    protected abstract AddReferenceAction2 CreateAddReferenceAction2(IProject project, VirtualFileSystemPath fullPathToReferencedLibrary,
      TargetFrameworkId targetFrameworkId, IReferenceCreationContext context);

    protected abstract RemoveReferenceAction CreateRemoveReferenceAction(IProjectToModuleReference referenceToRemove);

    protected abstract RemovePackageAction CreateRemoveNugetAction(IProjectToPackageReferenceSearchDescriptor referenceToRemove);

    protected abstract EditMsBuildPropertiesAction CreateEditMsBuildPropertiesAction(Lifetime lifetime, IProject project, string configurationName);
  }
}
