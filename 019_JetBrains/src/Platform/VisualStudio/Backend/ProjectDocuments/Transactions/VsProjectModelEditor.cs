/*
 * Picks, for each project model edit, the action object that will perform it inside Visual Studio.
 * A project is deferred when its project file path is in the sync settings' deferred list. Items
 * in deferred projects get standalone actions or actions based on the on-disk descriptor builder.
 * Open-folder projects get open-folder actions. All other projects are routed to the single
 * files-and-folders editor extension that applies to the project's properties. The order of the
 * deferred and open-folder checks differs between methods. Reference, package and MSBuild property
 * edits bypass this routing and go straight to the Visual Studio interop.
 */
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Extensibility;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.DocumentManagers.Transactions.StandaloneActions;
using JetBrains.DocumentModel.Storage;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.References;
using JetBrains.ProjectModel.Resolver;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using JetBrains.Util.Logging;
using JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions;
using JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectDocuments;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions
{
  [SolutionComponent]
  public class VsProjectModelEditor : StandaloneProjectModelEditor
  {
    private readonly IVsProjectModelEditorInterop myProjectModelEditorInterop;
    private readonly IVisualStudioToBackendInterop myBackendInterop;
    private readonly ILogger myLogger;

    private readonly SolutionProjectModelExtensionsContainer myExtensionsContainer;
    private readonly NuGetPackageManager myNuGetPackageManager;
    private readonly NugetPackageResolver myPackageResolver;
    private readonly ISolutionExplorerInterop mySolutionExplorer;
    /// <summary>
    /// Provides the set of deferred project file paths and the current solution configuration and
    /// platform, which are handed to deferred actions.
    /// </summary>
    private readonly IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop mySyncSettings;
    private readonly IProjectModelDescriptorBuilderFromDisk myProjectModelDescriptorBuilderFromDisk;

    public VsProjectModelEditor(
      [NotNull] ISolution solution,
      [NotNull] IProjectModelTransactionManager projectModelTransactionManager,
      [NotNull] IModuleReferenceResolveManager moduleReferenceResolveManager,
      [NotNull] SolutionProjectModelExtensionsContainer extensionsContainer,
      [NotNull] DocumentManager documentManager,
      [NotNull] IDocumentStorageHelpers documentOperations,
      [NotNull] NuGetPackageManager nuGetPackageManager,
      [NotNull] NugetPackageResolver packageResolver,
      [NotNull] IVsProjectModelEditorInterop projectModelEditorInterop,
      [NotNull] IVisualStudioToBackendInterop backendInterop,
      [NotNull] ISolutionExplorerInterop solutionExplorer,
      [NotNull] IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop syncSettings,
      [NotNull] IProjectModelDescriptorBuilderFromDisk projectModelDescriptorBuilderFromDisk,
      [NotNull] ILogger logger)
      : base(solution, documentManager, documentOperations, projectModelTransactionManager, moduleReferenceResolveManager)
    {
      myExtensionsContainer = extensionsContainer;
      myNuGetPackageManager = nuGetPackageManager;
      myPackageResolver = packageResolver;
      myProjectModelEditorInterop = projectModelEditorInterop;
      myBackendInterop = backendInterop;
      mySolutionExplorer = solutionExplorer;
      mySyncSettings = syncSettings;
      myProjectModelDescriptorBuilderFromDisk = projectModelDescriptorBuilderFromDisk;
      myLogger = logger;
    }

    /// <summary>
    /// Refuses virtual folders, meaning a path whose parent directory is not the parent folder's
    /// location. For a parent at /p, the path /q/new fails here, while /p/new goes on to the base
    /// checks. A null path skips this test.
    /// </summary>
    public override bool CanAddFolder(IProjectFolder parentFolder, string name, VirtualFileSystemPath folderPath, out string reason)
    {
      myLogger.Trace("CanAddFolder parent: {0}, name: {1}, path: {2}", parentFolder, name, folderPath);

      if (folderPath != null && folderPath.Directory != parentFolder.Location)
      {
        reason = "Creation of virtual folders is not supported";
        return false;
      }

      return base.CanAddFolder(parentFolder, name, folderPath, out reason);
    }

    [NotNull]
    private IVsFilesAndFoldersEditor GetFilesAndFoldersEditor([NotNull] IProjectItem projectItem)
    {
      var project = projectItem.GetProject();
      Assertion.AssertNotNull(project, "Project must be found");

      var editors = myExtensionsContainer.GetParts<IVsFilesAndFoldersEditor>(editor => editor.IsApplicable(project.ProjectProperties)).ToList().FilterOverriddenComponents().ToList();
      if (editors.Count > 1)
      {
        Logger.Fail("Single applicable synchronizer is expected: {0}", string.Join(",", editors.Select(x => x.GetType().ToString()).ToArray()));
      }

      return editors.Single();
    }

    /// <summary>
    /// The deferred check runs before the open-folder check, so a deferred open-folder project gets
    /// the deferred action. Only when neither applies is the choice left to the editor extension.
    /// </summary>
    protected override AddFileAction CreateAddFileAction(IProjectFolder parentFolder, VirtualFileSystemPath location,
      FileCreationParameters parameters, IFileCreationContext context)
    {
      myLogger.Trace("CreateAddFileAction parent: {0}, location: {1}", parentFolder, location);

      var project = parentFolder.GetProject();
      Assertion.AssertNotNull(project, "project != null");

      if (IsDeferredProject(project))
      {
        // Deferred adds receive the on-disk descriptor builder and the current solution
        // configuration and platform taken from the sync settings.
        return new DeferredProjectAddFileAction(parentFolder, location, DocumentOperations, parameters,
          myProjectModelDescriptorBuilderFromDisk, mySyncSettings.GetSolutionConfigurationAndPlatform());
      }

      if (project.GetProjectKind() == ProjectKind.OPEN_FOLDER)
      {
        return new OpenFolderAddFileAction(parentFolder, location, DocumentOperations, parameters, mySolutionExplorer);
      }

      var editor = GetFilesAndFoldersEditor(parentFolder);
      return editor.CreateAddFileAction(parentFolder, location, parameters, context);
    }

    /// <summary>
    /// Membership is decided by the project file location alone. Callers pass the result of
    /// GetProject here, and some do so without asserting it first.
    /// </summary>
    private bool IsDeferredProject(IProject project)
    {
      return mySyncSettings.DeferredProjectFilePaths.Contains(project.ProjectFileLocation);
    }

    /// <summary>
    /// Only the deferred case is handled specially. Open-folder items, like ordinary ones, fall
    /// through to the editor extension.
    /// </summary>
    protected override EditFilePropertiesAction CreateEditFilePropertiesAction([NotNull] IProjectFile projectFile, System.Action<IProjectFileProperties> editPropertiesAction)
    {
      myLogger.Trace("CreateEditFilePropertiesAction projectFile: {0}", projectFile);

      if (IsDeferredProject(projectFile.GetProject()))
      {
        return new StandaloneEditFilePropertiesAction(projectFile, editPropertiesAction, Locks);
      }

      var editor = GetFilesAndFoldersEditor(projectFile);
      return editor.CreateEditFilePropertiesAction(projectFile, editPropertiesAction);
    }

    /// <summary>
    /// Same routing as file property edits: a deferred parent project gets a standalone folder
    /// action, and anything else uses the editor extension.
    /// </summary>
    protected override AddFolderAction CreateAddFolderAction(IProjectFolder parentFolder, string name, VirtualFileSystemPath folderPath, IFolderCreationContext context)
    {
      myLogger.Trace("CreateAddFolderAction parent: {0}, name: {1}, path: {2}", parentFolder, name, folderPath);

      if (IsDeferredProject(parentFolder.GetProject()))
      {
        return new StandaloneAddFolderAction(parentFolder, name, folderPath, Locks);
      }

      var editor = GetFilesAndFoldersEditor(parentFolder);
      return editor.CreateAddFolderAction(parentFolder, name, folderPath);
    }

    /// <summary>
    /// Same order as adding files: deferred first, then open folder, then the editor. The
    /// renameDependant flag is passed unchanged to whichever action is built.
    /// </summary>
    protected override RenameAction CreateRenameAction(IProjectItem projectItem, string newName, bool renameDependant)
    {
      myLogger.Trace("CreateRenameAction projectItem: {0}, newName: {1}", projectItem, newName);

      var project = projectItem.GetProject();
      Assertion.AssertNotNull(project, "project != null");

      if (IsDeferredProject(project))
      {
        return new DeferredProjectRenameProjectItemAction(projectItem, newName, myProjectModelDescriptorBuilderFromDisk, Manager, mySyncSettings.GetSolutionConfigurationAndPlatform(), renameDependant);
      }

      if (project.GetProjectKind() == ProjectKind.OPEN_FOLDER)
      {
        return new OpenFolderRenameAction(projectItem, newName, mySolutionExplorer, renameDependant);
      }

      var editor = GetFilesAndFoldersEditor(projectItem);
      return editor.CreateRenameAction(projectItem, newName, renameDependant);
    }

    /// <summary>
    /// The open-folder check looks at the source project, while the deferred check and the editor
    /// choice use the target. So a copy out of an open-folder project always uses the open-folder
    /// action, and a copy into a deferred project is standalone whatever the source.
    /// </summary>
    protected override CopyAction CreateCopyAction(IProjectItem projectItem, IProjectFolder newParentItem, IItemModificationContext context)
    {
      myLogger.Trace("CreateCopyAction projectItem: {0}, newParent: {1}", projectItem, newParentItem);

      var sourceProject = projectItem.GetProject();
      Assertion.AssertNotNull(sourceProject, "sourceProject != null");

      if (sourceProject.GetProjectKind() == ProjectKind.OPEN_FOLDER)
      {
        return new OpenFolderCopyAction(projectItem, newParentItem, Manager, DocumentOperations, Locks, mySolutionExplorer);
      }

      var targetProject = newParentItem.GetProject();
      Assertion.AssertNotNull(targetProject, "targetProject != null");

      if (IsDeferredProject(targetProject))
      {
        return new StandaloneCopyAction(projectItem, newParentItem, Manager, DocumentOperations, Locks);
      }

      var destEditor = GetFilesAndFoldersEditor(newParentItem);
      return destEditor.CreateCopyAction(projectItem, newParentItem);
    }

    /// <summary>
    /// After the base checks pass, source and target must resolve to the same editor instance, so
    /// moves between project types are refused. A null new parent skips this comparison.
    /// </summary>
    public override bool CanMove(IProjectItem projectItem, IProjectFolder newParentItem, out string reason)
    {
      myLogger.Trace("CanMove projectItem: {0}, newParent: {1}", projectItem, newParentItem);

      if (!base.CanMove(projectItem, newParentItem, out reason))
        return false;

      if (newParentItem != null)
      {
        var sourceEditor = GetFilesAndFoldersEditor(projectItem);
        var destEditor = GetFilesAndFoldersEditor(newParentItem);
        if (sourceEditor != destEditor)
        {
          reason = "Move between projects of different types is not supported";
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Open-folder sources are handled first. A standalone move is used only when both projects are
    /// deferred; if just one is, the move is left to the editors. The editors must match, which is
    /// the same condition CanMove enforces.
    /// </summary>
    protected override MoveAction CreateMoveAction(IProjectItem projectItem, IProjectFolder newParentItem,
      IItemModificationContext context)
    {
      myLogger.Trace("CreateMoveAction projectItem: {0}, newParent: {1}", projectItem, newParentItem);

      var sourceProject = projectItem.GetProject();
      Assertion.AssertNotNull(sourceProject, "sourceProject != null");

      if (sourceProject.GetProjectKind() == ProjectKind.OPEN_FOLDER)
      {
        return new OpenFolderMoveAction(projectItem, newParentItem, Locks, mySolutionExplorer);
      }

      var targetProject = newParentItem.GetProject();
      Assertion.AssertNotNull(targetProject, "targetProject != null");

      var sourceDeferred = IsDeferredProject(sourceProject);
      var targetDeferred = IsDeferredProject(targetProject);
      if (sourceDeferred && targetDeferred)
      {
        return new StandaloneMoveAction(projectItem, newParentItem, Locks);
      }

      var sourceEditor = GetFilesAndFoldersEditor(projectItem);
      var destEditor = GetFilesAndFoldersEditor(newParentItem);
      Assertion.Assert(sourceEditor == destEditor, "Editors must be equal.");
      return sourceEditor.CreateMoveAction(projectItem, newParentItem);
    }

    /// <summary>
    /// For deferred projects, the base class's remove action is built first and handed to the
    /// deferred action along with the descriptor builder and configuration. Open-folder projects
    /// get a standalone remove. All others use the editor extension.
    /// </summary>
    protected override RemoveAction CreateRemoveAction(IProjectItem projectItem, bool doRemoveSharedFiles)
    {
      myLogger.Trace("CreateRemoveAction projectItem: {0}, doRemoveSharedFiles: {1}", projectItem, doRemoveSharedFiles);

      var project = projectItem.GetProject();
      Assertion.AssertNotNull(project, "project != null");

      if (IsDeferredProject(project))
      {
        var removeProjectItemAction = base.CreateRemoveAction(projectItem, doRemoveSharedFiles);
        return new DeferredProjectRemoveProjectItemAction(projectItem, Locks, doRemoveSharedFiles, myProjectModelDescriptorBuilderFromDisk, removeProjectItemAction, mySyncSettings.GetSolutionConfigurationAndPlatform());
      }

      if (project.GetProjectKind() == ProjectKind.OPEN_FOLDER)
      {
        return new StandaloneRemoveAction(projectItem, Locks, true, doRemoveSharedFiles);
      }

      var editor = GetFilesAndFoldersEditor(projectItem);
      return editor.CreateRemoveAction(projectItem, doRemoveSharedFiles);
    }

    /// <summary>
    /// Reference and package actions are created without checking for deferred or open-folder
    /// projects; each one goes to the Visual Studio interop or the NuGet services.
    /// </summary>
    protected override AddReferenceAction CreateAddReferenceAction(IProject project, IModule referenceToAdd, TargetFrameworkId targetFrameworkId, IReferenceCreationContext context)
    {
      myLogger.Trace("CreateAddReferenceAction project: {0}, referenceToAdd: {1}, targetFramework: {2}", project, referenceToAdd, targetFrameworkId);

      return new VsAddReferenceAction(project, referenceToAdd, Locks, ModuleReferenceResolveManager, targetFrameworkId, myProjectModelEditorInterop);
    }

    protected override AddReferenceAction2 CreateAddReferenceAction2(IProject project, VirtualFileSystemPath fullPathToReferencedLibrary,
      TargetFrameworkId targetFrameworkId, IReferenceCreationContext context)
    {
      myLogger.Trace("CreateAddReferenceAction2 project: {0}, path: {1}, targetFramework: {2}", project, fullPathToReferencedLibrary, targetFrameworkId);

      return new VsAddReferenceAction2(project, fullPathToReferencedLibrary, Locks, ModuleReferenceResolveManager,
        targetFrameworkId, myProjectModelEditorInterop);
    }

    protected override RemoveReferenceAction CreateRemoveReferenceAction(IProjectToModuleReference referenceToRemove)
    {
      myLogger.Trace("CreateRemoveReferenceAction reference: {0}", referenceToRemove);

      return new VsRemoveReferenceAction(referenceToRemove, Locks, ModuleReferenceResolveManager, myProjectModelEditorInterop);
    }

    protected override RemovePackageAction CreateRemoveNugetAction(
      IProjectToPackageReferenceSearchDescriptor referenceToRemove)
    {
      myLogger.Trace("CreateRemoveNugetAction reference: {0}", referenceToRemove);

      return new VsRemovePackageAction(Locks, myNuGetPackageManager, referenceToRemove, myPackageResolver);
    }

    /// <summary>
    /// Can throw OperationCanceledException.
    /// </summary>
    private bool HasMsBuildPropertiesEditor([NotNull] IProject project, [CanBeNull] string configurationName)
    {
      // Tells whether an MSBuild properties editor can be obtained, without keeping one.
      var projectSearchDescriptor = project.ToProjectSearchDescriptor();
      // The probe requests an editor under a lifetime that ends when the using block disposes its
      // definition, so any editor obtained is released at once; only whether it was non-null is
      // kept.
      var checkFunc = new System.Func<bool>(
        () =>
        {
          using (var definition = new LifetimeDefinition())
          {
            var editor = myProjectModelEditorInterop.GetPropertiesEditor(definition.Lifetime,
              projectSearchDescriptor,
              configurationName);
            return editor != null;
          }
        });
      {
        // On the dispatcher thread the probe runs inline. Elsewhere it is scheduled on the main
        // thread under the main guard, and the calling thread blocks until it completes or the
        // current content-model state lifetime ends.
        if (Locks.Dispatcher.CheckAccess())
          return checkFunc();

        // This wrapper logs exceptions other than OperationCanceledException and lets cancellation
        // propagate to the caller, as the summary notes.
        return Logger.CatchButOperationCanceledException(() =>
        {
          var lifetime = Locks.ContentModelLocks.CurrentStateLifetime();
          var task = Locks.Tasks.StartNew(lifetime, Scheduling.MainGuard, checkFunc);
          task.Wait(lifetime);
          return task.Result;
        });
      }
    }

    /// <summary>
    /// Must run on the main thread. Unlike the probe, the editor here lives for the caller's
    /// lifetime and is asserted non-null before being wrapped together with the backend interop.
    /// </summary>
    protected override EditMsBuildPropertiesAction CreateEditMsBuildPropertiesAction(Lifetime lifetime, IProject project,
      string configurationName)
    {
      var projectSearchDescriptor = project.ToProjectSearchDescriptor();
      Locks.AssertMainThread();
      var editor = myProjectModelEditorInterop.GetPropertiesEditor(lifetime, projectSearchDescriptor, configurationName);
      Assertion.AssertNotNull(editor, "editor != null");
      return new VsMsBuildPropertiesEditorWithBackendInterop(editor, projectSearchDescriptor, myBackendInterop);
    }

    /// <summary>
    /// Probes with a null configuration name. Because the probe can block on the main thread, a
    /// call from a background thread waits for the main thread.
    /// </summary>
    public override bool CanEditProjectMsBuildProperties(IProject project, out string reason)
    {
      if (HasMsBuildPropertiesEditor(project, null))
      {
        reason = null;
        return true;
      }
      reason = "Cannot create msbuild properties editor";
      return false;
    }
  }
}
