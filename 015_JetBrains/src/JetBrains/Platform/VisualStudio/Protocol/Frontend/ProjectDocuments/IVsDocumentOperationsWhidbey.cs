/*
 * Declares two RPC contracts for editing documents and the project model. The first saves or
 * checks open documents by RunningDocumentId. The second commits changes to files, folders,
 * references, build actions, custom tools and renames, and it names each project element by a
 * search descriptor rather than an object reference. In that second contract, Rename,
 * GetPropertiesEditor and AddProjectFromExistingFile are the only members that return a value.
 */
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd.Reflection;
using JetBrains.Util;
using JetBrains.DocumentManagers.Transactions;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectDocuments
{
  [RdRpc]
  [FrontendSolutionComponentInterface]
  public interface IVsDocumentOperationsWhidbeyBackToFrontInterop
  {
    bool TrySaveDocument(RunningDocumentId documentId);
    bool IsDocumentOpened(RunningDocumentId documentId);
  }

  [RdRpc]
  [FrontendSolutionComponentInterface]
  public interface IVsProjectModelEditorInterop
  {
    void CommitAddFile(IProjectFileSearchDescriptor addedFileDescriptor,
                       IProjectFolderSearchDescriptor parentFolderDescriptor,
                       FileCreationParameters parameters,
                       BuildAction expectedBuildAction);

    void CommitAddFolder(IProjectFolderSearchDescriptor parentFolderDescriptor,
                         IProjectFolderSearchDescriptor folderDescriptor,
                         bool isWinJsProjectKind,
                         string folderName);

    /// <summary>
    /// Deletion is keyed by one file-system location plus an enumerable of projects, so a single
    /// call can name every project that holds that path.
    /// </summary>
    void CommitDeleteElement(VirtualFileSystemPath location,
                             IEnumerable<IProjectSearchDescriptor> projects);

    void SetBuildAction(IProjectFileSearchDescriptor projectFileDescriptor,
                        BuildAction buildAction);

    void SetCustomTool(IProjectFileSearchDescriptor projectFileDescriptor, string customTool, string customToolNamespace);

    /// <summary>
    /// The result is annotated CanBeNull, so callers must handle a null string; both the new and
    /// the old locations travel with the new name.
    /// </summary>
    [CanBeNull]
    string Rename(IProjectSearchDescriptor projectSearchDescriptor,
      IProjectModelElementSearchDescriptor projectItem,
      VirtualFileSystemPath location,
      VirtualFileSystemPath oldLocation,
      string newName);

    void AddProjectReference(IProjectToProjectReferenceSearchDescriptor referencesDescriptor);

    void AddAssemblyReference(IProjectToModuleReferenceSearchDescriptor referenceDescriptor,
                              VirtualFileSystemPath assemblyPath);


    void RemoveReference(IProjectToModuleReferenceSearchDescriptor referenceDescriptor);

    /// <summary>
    /// Takes a Lifetime from the caller, and its result may be null, so check it before use.
    /// </summary>
    [CanBeNull] IMsBuildPropertiesEditor GetPropertiesEditor(Lifetime lifetime,
      IProjectSearchDescriptor projectDescriptor, string configurationName);

    /// <summary>
    /// keyModifier is a raw uint; this contract gives it no named flags.
    /// </summary>
    void DragAndDrop(IProjectFileOrFolderSearchDescriptor item,
                     IProjectFolderSearchDescriptor targetFolder,
                     uint keyModifier);

    /// <summary>
    /// projectFilePath must not be null, while a null parent descriptor is allowed by its
    /// annotation.
    /// </summary>
    string AddProjectFromExistingFile([NotNull] VirtualFileSystemPath projectFilePath,
                                      [CanBeNull] IProjectSearchDescriptor parentProjectSearchDescriptor);
  }
}
