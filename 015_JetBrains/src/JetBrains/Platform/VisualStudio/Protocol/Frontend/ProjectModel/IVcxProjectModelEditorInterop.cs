/*
 * Edits Visual C++ project contents through synchronous calls. Every member except Refresh names
 * its target project by a non-null search descriptor. HasVcProject and IsShowAllFiles are the
 * queries, and the remaining members change state and return nothing.
 */
using JetBrains.Annotations;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd.Reflection;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel
{
  [RdRpc]
  [FrontendSolutionComponentInterface]
  public interface IVcxProjectModelEditorInterop
  {
    bool HasVcProject([NotNull] IProjectSearchDescriptor projectDescriptor);
    bool IsShowAllFiles([NotNull] IProjectSearchDescriptor projectDescriptor);
    void AddFile([NotNull] IProjectSearchDescriptor projectDescriptor, [NotNull] VirtualFileSystemPath location, bool useSelection);
    void AddFolder([NotNull] IProjectSearchDescriptor projectDescriptor, [NotNull] VirtualFileSystemPath location);
    void Remove([NotNull] IProjectSearchDescriptor projectDescriptor, [NotNull] IProjectFileOrFolderSearchDescriptor fileOrFolder);
    /// <summary>
    /// Takes no project descriptor, so it is not scoped to any single project.
    /// </summary>
    void Refresh();
  }
}
