/*
 * Declares the back end's editing calls into a vcx project on the front end. Each call except
 * Refresh names its project by an IProjectSearchDescriptor annotated NotNull. The calls check that
 * the project exists, ask whether it shows all files, add a file or folder at a path, and remove
 * an item.
 */
using JetBrains.Annotations;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Properties.VCXProj;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.BackToFront.ProjectModel
{
public interface IVcxProjectModelEditorInterop
  {
    bool  HasVcProject([NotNull]IProjectSearchDescriptor projectDescriptor);
    bool IsShowAllFiles([NotNull] IProjectSearchDescriptor projectDescriptor);
    /// <summary>
    /// useSelection is a plain flag here, the same value FileCreationContext carries as
    /// UseSelection.
    /// </summary>
    void AddFile([NotNull] IProjectSearchDescriptor projectDescriptor, [NotNull]FileSystemPath location, bool useSelection);
    void AddFolder([NotNull] IProjectSearchDescriptor projectDescriptor, [NotNull]FileSystemPath location);
    void Remove([NotNull] IProjectSearchDescriptor projectDescriptor, [NotNull]IProjectFileOrFolderSearchDescriptor fileOrFolder);
    /// <summary>
    /// Refresh takes no descriptor, so it is not scoped to one project.
    /// </summary>
    void Refresh();
  }
}
