/*
 * Read-only queries on the project tree by search descriptor. They return the parent folder and
 * the sub-items, either of which may be null, and a non-null build action for a file under a given
 * target framework.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace Platform.VisualStudio.Protocol.FrontToBack.ProjectModel
{
  public interface IProjectModelQueryInterop
  {
    [CanBeNull] IProjectFolderSearchDescriptor GetParentFolder([NotNull] IProjectFileOrFolderSearchDescriptor element);
    [CanBeNull] IEnumerable<IProjectModelElementSearchDescriptor> GetSubItems([NotNull] IProjectFileOrFolderSearchDescriptor element);
    [NotNull] BuildAction GetBuildAction(IProjectFileSearchDescriptor projectFileDescriptor, TargetFrameworkId targetFrameworkId);
  }
}
