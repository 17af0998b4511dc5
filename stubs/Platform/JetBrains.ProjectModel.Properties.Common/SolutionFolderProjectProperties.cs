// Stand-in for the platform's properties of a solution folder: no platform, nothing built.
using System;
using System.Collections.Generic;

namespace JetBrains.ProjectModel.Properties.Common
{
  public class SolutionFolderProjectProperties : ProjectPropertiesBase
  {
    public SolutionFolderProjectProperties(ICollection<Guid> projectTypeGuids) : base(projectTypeGuids, null, null, null)
    {
    }

    public override ProjectKind ProjectKind => ProjectKind.SOLUTION_FOLDER;
  }
}
