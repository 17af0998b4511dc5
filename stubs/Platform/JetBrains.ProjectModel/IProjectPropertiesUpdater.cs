// Stand-in for the platform's request that the host reads a project's properties again.
using System.Collections.Generic;

namespace JetBrains.ProjectModel
{
  public interface IProjectPropertiesUpdater
  {
    void RequestProjectPropertiesUpdate(IProject project);

    void RequestProjectPropertiesUpdate(IEnumerable<IProject> projects);
  }
}
