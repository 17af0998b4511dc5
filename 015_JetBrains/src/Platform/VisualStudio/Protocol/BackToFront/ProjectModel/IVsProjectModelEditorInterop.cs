/*
 * Editing operations on project structure, addressed through search descriptors. They commit added
 * files and folders, delete the element at a path across several projects, and change build
 * actions. They also rename items, add or remove project and assembly references, obtain an
 * MSBuild properties editor and perform drag-and-drop moves.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;

namespace Platform.VisualStudio.Protocol.BackToFront.ProjectModel
{
  public interface IVsProjectModelEditorInterop
  {
    void CommitAddFile(IProjectFileSearchDescriptor addedFileDescriptor, IProjectFolderSearchDescriptor parentFolderDescriptor, FileCreationParameters parameters, BuildAction expectedBuildAction);
    void CommitAddFolder(IProjectFolderSearchDescriptor parentFolderDescriptor, IProjectFolderSearchDescriptor folderDescriptor, bool isWinJsProjectKind, string folderName);
    void CommitDeleteElement(FileSystemPath location, IEnumerable<IProjectSearchDescriptor> projects);
    void SetBuildAction(IProjectFileSearchDescriptor projectFileDescriptor, BuildAction buildAction);
    /// <summary>
    /// Marked CanBeNull, so callers must handle a null result. It receives the new location, the
    /// old location and the new name together.
    /// </summary>
    [CanBeNull] string Rename(IProjectSearchDescriptor projectSearchDescriptor, IProjectModelElementSearchDescriptor projectItem, FileSystemPath location, FileSystemPath oldLocatioin, string newName);

    void AddProjectReference(IProjectToProjectReferenceDescriptor referencesDescriptor);
    void AddAssemblyReference(IProjectToModuleReferenceSearchDescriptor referenceDescriptor, FileSystemPath assemblyPath);
    void RemoveReference(IProjectToModuleReferenceDescriptor referenceDescriptor);

    /// <summary>
    /// Returns an editor for one project and configuration name, tied to the given Lifetime. It may
    /// return null.
    /// </summary>
    [CanBeNull] IMsBuildPropertiesEditor GetPropertiesEditor(Lifetime lifetime, IProjectSearchDescriptor projectDescriptor, string configurationName);
    /// <summary>
    /// keyModifier is passed as a raw uint, and this contract gives its bits no meaning.
    /// </summary>
    void DragAndDrop(IProjectFileOrFolderSearchDescriptor item, IProjectFolderSearchDescriptor targetFolder, uint keyModifier);
  }
}
