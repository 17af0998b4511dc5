// Stand-in for the platform's updater of the project model: a project descriptor creates the project or updates the
// project it names; references are set on projects; a project's reference is found by its descriptor.
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Update
{
  public interface IProjectModelUpdater
  {
    Task<IProject> UpdateOrCreateProjectAsync(IProjectDescriptor descriptor, UpdateFlags flags);

    /// <summary>The flag (whether the change manager hears of the change) is for reading only.</summary>
    Task UpdateProjectReferencesAsync(IList<Pair<IProjectSearchDescriptor, IList<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>>> descriptors,
      bool notifyChangeManager);

    /// <summary>The owner project's reference of the name; null when it has none.</summary>
    IProjectToModuleReference FindProjectReference(IProjectSearchDescriptor ownerProject, string reference);
  }
}
