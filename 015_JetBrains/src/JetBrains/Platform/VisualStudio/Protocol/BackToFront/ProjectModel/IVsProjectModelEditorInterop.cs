/*
 * Declares the back end's editing calls into a front-end project model. Each call names its
 * projects, folders, files and references by search descriptors rather than live objects. It
 * covers committing added files and folders, deleting, renaming, changing build actions and
 * references, getting a properties editor, and drag and drop.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Interop;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.Platform.VisualStudio.Protocol.BackToFront.ProjectModel
{
  public interface IVsProjectModelEditorInterop
  {
    /// <summary>
    /// The expected build action travels with the file and folder descriptors and the creation
    /// parameters in a single call.
    /// </summary>
    void CommitAddFile(IProjectFileSearchDescriptor addedFileDescriptor,
      IProjectFolderSearchDescriptor parentFolderDescriptor, FileCreationParameters parameters, BuildAction expectedBuildAction);

    void CommitAddFolder(IProjectFolderSearchDescriptor parentFolderDescriptor,
      IProjectFolderSearchDescriptor folderDescriptor, bool isWinJsProjectKind, string folderName);

    /// <summary>
    /// Deletion names a file system location and all the projects to remove it from.
    /// </summary>
    void CommitDeleteElement(FileSystemPath location, IEnumerable<IProjectSearchDescriptor> projects);

    void SetBuildAction(IProjectFileSearchDescriptor projectFileDescriptor, BuildAction buildAction);

    /// <summary>
    /// Gets the item's current and old locations and its new name, and may return null.
    /// </summary>
    [CanBeNull]
    string Rename(IProjectSearchDescriptor projectSearchDescriptor, IProjectModelElementSearchDescriptor projectItem,
      FileSystemPath location, FileSystemPath oldLocatioin, string newName);

    void AddProjectReference(IProjectToProjectReferenceDescriptor referencesDescriptor);

    void AddAssemblyReference(IProjectToModuleReferenceSearchDescriptor referenceDescriptor,
      FileSystemPath assemblyPath);

    void RemoveReference(IProjectToModuleReferenceDescriptor referenceDescriptor);

    /// <summary>
    /// May return null; the editor is bound to the given lifetime and picked by configuration name.
    /// </summary>
    [CanBeNull]
    IMsBuildPropertiesEditor GetPropertiesEditor(Lifetime lifetime, IProjectSearchDescriptor projectDescriptor,
      string configurationName);

    /// <summary>
    /// keyModifier is passed as a raw unsigned value.
    /// </summary>
    void DragAndDrop(IProjectFileOrFolderSearchDescriptor item, IProjectFolderSearchDescriptor targetFolder, uint keyModifier);
  }
}
