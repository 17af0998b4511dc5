// Stand-in for the platform's description of the references of a project, each with its properties.
using System.Collections.Generic;
using JetBrains.ProjectModel.Properties;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Update
{
  public interface IProjectReferencesDescriptor
  {
    IList<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>> ProjectReferences { get; }
  }
}
