/*
 * Commits an added file to the Visual Studio project through the editor interop. The file's
 * document is saved first, then search descriptors are built for the file and its parent folder,
 * and the file's build action is read for one target framework. All of this is sent in a single
 * CommitAddFile call. The static CommitAddFile can be called without an instance, and DoCommit
 * uses it only when the added file is still valid.
 */
using JetBrains.Annotations;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.DocumentModel.Storage;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectDocuments;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  internal class VsAddFileAction : AddFileAction
  {
    private readonly IDocumentStorageHelpers myDocumentOperations;
    private readonly IVsProjectModelEditorInterop myProjectModelEditorInterop;

    /// <summary>
    /// The base constructor takes no storage helpers, so they are kept here for use in DoCommit.
    /// </summary>
    public VsAddFileAction([NotNull] IProjectFolder parentFolder, [NotNull] VirtualFileSystemPath location, IDocumentStorageHelpers documentOperations, FileCreationParameters parameters, IVsProjectModelEditorInterop projectModelEditorInterop) : base(parentFolder, location, parameters)
    {
      myDocumentOperations = documentOperations;
      myProjectModelEditorInterop = projectModelEditorInterop;
    }

    protected override void DoCommit()
    {
      // An invalidated file is never sent to the interop.
      if (AddedFile.IsValid())
      {
        CommitAddFile(myProjectModelEditorInterop, AddedFile, myDocumentOperations, Parameters);
      }
    }

    /// <summary>
    /// The parameters default to null and are passed to the interop unchanged.
    /// </summary>
    public static void CommitAddFile(IVsProjectModelEditorInterop vsProjectModelEditorInterop, IProjectFile addedFile, IDocumentStorageHelpers documentStorageHelpers, FileCreationParameters parameters = null)
    {
      // Saved before the interop call, so the interop works with current file content.
      documentStorageHelpers.SaveDocument(addedFile.GetDocument());
      var addedFileSearchDescriptor = addedFile.ToProjectFileSearchDescriptor();
      var parentFolderSearchDescriptor = addedFile.ParentFolder.ToProjectFolderSearchDescriptor();
      // One id from GetRandomTargetFrameworkId is used for the whole project, so a build action
      // that differs between frameworks is sent for that id only.
      TargetFrameworkId activeTargetFrameworkId = addedFile.GetProject().GetRandomTargetFrameworkId();
      var buildAction = addedFile.Properties.GetBuildAction(activeTargetFrameworkId);
      vsProjectModelEditorInterop.CommitAddFile(addedFileSearchDescriptor, parentFolderSearchDescriptor, parameters, buildAction);
    }
  }
}
