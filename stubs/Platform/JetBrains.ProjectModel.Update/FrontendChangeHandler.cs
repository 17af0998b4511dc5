// Stand-in for the platform's handler of the changes that the IDE made to its projects, applied to the backend's project
// model: elements renamed, projects, files and folders removed, projects nested in others, files given new properties.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Interop;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Update
{
  [SolutionInstanceComponent]
  public class FrontendChangeHandler : IFrontendChangeHandler
  {
    private readonly IBackendProjectModelLocator myLocator;

    public FrontendChangeHandler(IBackendProjectModelLocator locator)
    {
      myLocator = locator;
    }

    public Task<IList<RenameRequest>> HandleRenameAsync(IList<RenameRequest> renames)
    {
      var failed = new List<RenameRequest>();
      foreach (var rename in renames)
      {
        var element = myLocator.TryFindProjectModelElements(rename.Element);
        if (element.Count == 1 && element[0] is IProjectItem item)
          item.DoRename(rename.NewName);
        else
          failed.Add(rename);
      }
      return Task.FromResult<IList<RenameRequest>>(failed);
    }

    public Task HandleRemoveProjectAsync(IProjectSearchDescriptor projectSearchDescriptor)
    {
      myLocator.TryFindProject(projectSearchDescriptor)?.DoRemove();
      return Task.CompletedTask;
    }

    public Task HandleRemoveAsync(IList<IProjectFileOrFolderSearchDescriptor> removes)
    {
      foreach (var remove in removes)
        foreach (var item in myLocator.TryFindProjectItems(remove))
          item.ParentFolder?.Remove(item);
      return Task.CompletedTask;
    }

    public Task HandleMoveProjectAsync(IProjectSearchDescriptor projectSearchDescriptor, IProjectSearchDescriptor parentSearchDescriptor)
    {
      if (myLocator.TryFindProject(projectSearchDescriptor) is ProjectImpl project)
        project.MoveTo(parentSearchDescriptor == null ? null : myLocator.TryFindProject(parentSearchDescriptor));
      return Task.CompletedTask;
    }

    public Task HandleUpdateProjectFilePropertiesAsync(List<Tuple<IProjectSearchDescriptor, VirtualFileSystemPath, IProjectFileProperties>> fileProperties)
    {
      foreach (var (project, location, properties) in fileProperties)
        if (myLocator.TryFindProjectFile(new ProjectFileSearchDescriptor(project, location)) is ProjectFileImpl file)
          file.Properties = properties;
      return Task.CompletedTask;
    }
  }
}
