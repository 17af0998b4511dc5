// Stand-in for the platform's description of the references of a project.
using System.Collections.Generic;
using JetBrains.ProjectModel.Properties;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Update
{
  public class ProjectReferencesDescriptor : IProjectReferencesDescriptor
  {
    public ProjectReferencesDescriptor(IList<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>> projectReferences)
    {
      ProjectReferences = projectReferences;
    }

    public IList<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>> ProjectReferences { get; }
  }
}
