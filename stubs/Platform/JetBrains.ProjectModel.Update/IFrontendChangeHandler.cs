// Stand-in for the platform's handler of the changes that the IDE made to its projects: renames, removals, moves of
// projects and new properties of files, applied to the backend's project model.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.ProjectModel.Interop;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Update
{
  public interface IFrontendChangeHandler
  {
    /// <summary>The requests that could not be applied.</summary>
    Task<IList<RenameRequest>> HandleRenameAsync(IList<RenameRequest> renames);

    Task HandleRemoveProjectAsync(IProjectSearchDescriptor projectSearchDescriptor);

    Task HandleRemoveAsync(IList<IProjectFileOrFolderSearchDescriptor> removes);

    Task HandleMoveProjectAsync(IProjectSearchDescriptor projectSearchDescriptor, IProjectSearchDescriptor parentSearchDescriptor);

    Task HandleUpdateProjectFilePropertiesAsync(List<Tuple<IProjectSearchDescriptor, VirtualFileSystemPath, IProjectFileProperties>> fileProperties);
  }
}
