using JetBrains.Annotations;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;

namespace Platform.VisualStudio.Protocol.BackToFront.ProjectModel
{
  /// <summary>
  /// Edits to Visual C++ projects that the backend asks the IDE to carry out.
  /// </summary>
  public interface IVcxProjectModelEditorInterop
  {
    /// <remarks>
    /// NOTE: The backend has to know nothing about VC here. That's why the VC Interop interface exists.
    /// Nevertheless, nothing prevents us from checking whether the project has a VC platform.
    /// </remarks>
    bool HasVcProject([NotNull] IProjectSearchDescriptor projectDescriptor);

    /// <summary>
    /// Reports whether the project view currently shows files that are not in the project.
    /// </summary>
    bool IsShowAllFiles([NotNull] IProjectSearchDescriptor projectDescriptor);

    /// <summary>
    /// useSelection is the value later carried by FileCreationContext.
    /// </summary>
    void AddFile([NotNull] IProjectSearchDescriptor projectDescriptor, [NotNull] FileSystemPath location, bool useSelection);
    void AddFolder([NotNull] IProjectSearchDescriptor projectDescriptor, [NotNull] FileSystemPath location);
    void Remove([NotNull] IProjectSearchDescriptor projectDescriptor, [NotNull] IProjectFileOrFolderSearchDescriptor fileOrFolder);

    /// <summary>
    /// Takes no arguments, so it refreshes everything rather than a single project.
    /// </summary>
    void Refresh();
  }
}
