/*
 * Adds a file to a project by passing the commit to the Visual Studio project model editor
 * interop. DoCommit checks the added file and delegates to CommitAddFile, which is public and
 * static, so it needs no action instance. CommitAddFile saves the file's document, builds search
 * descriptors for the file and its parent folder, and reads the build action. It then passes all
 * of these, with the creation parameters, to the interop.
 */
using JetBrains.Annotations;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.DocumentModel.Storage;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;
using Platform.VisualStudio.Protocol.BackToFront.ProjectModel;

namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  internal class VsAddFileAction : AddFileAction
  {
    private readonly IDocumentStorageHelpers myDocumentOperations;
    private readonly IVsProjectModelEditorInterop myProjectModelEditorInterop;

    public VsAddFileAction([NotNull] IProjectFolder parentFolder, [NotNull] FileSystemPath location,
      IDocumentStorageHelpers documentOperations, FileCreationParameters parameters,
      IVsProjectModelEditorInterop projectModelEditorInterop)
      : base(parentFolder, location, parameters)
    {
      myDocumentOperations = documentOperations;
      myProjectModelEditorInterop = projectModelEditorInterop;
    }

    protected override void DoCommit()
    {
      // An invalid file is neither saved nor reported to the interop.
      if (!AddedFile.IsValid())
        return;
      CommitAddFile(myProjectModelEditorInterop, AddedFile, myDocumentOperations, Parameters);
    }

    public static void CommitAddFile(IVsProjectModelEditorInterop vsProjectModelEditorInterop, IProjectFile addedFile,
      IDocumentStorageHelpers documentStorageHelpers,
      FileCreationParameters? parameters = null)
    {
      // Saving the document comes before the interop call, so the interop is told about the file
      // only after the save has been requested.
      documentStorageHelpers.SaveDocument(addedFile.GetDocument());
      var fileDescriptor = addedFile.ToProjectFileSearchDescriptor();
      var folderDescriptor = addedFile.ParentFolder.ToProjectFolderSearchDescriptor();
      // The build action depends on a target framework, so the id returned by
      // GetRandomTargetFrameworkId is used to read it. Parameters may be null and are passed
      // through unchanged.
      var targetFrameworkId = addedFile.GetProject().GetRandomTargetFrameworkId();
      var buildAction = addedFile.Properties.GetBuildAction(targetFrameworkId);
      vsProjectModelEditorInterop.CommitAddFile(fileDescriptor, folderDescriptor, parameters, buildAction);
    }
  }
}
