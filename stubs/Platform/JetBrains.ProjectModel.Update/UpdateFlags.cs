// Stand-in for the platform's flags of a project model update.
using System;

namespace JetBrains.ProjectModel.Update
{
  [Flags]
  public enum UpdateFlags
  {
    Default = 0,
    /// <summary>The update reads a project as the solution loads.</summary>
    IsLoadUpdate = 1
  }
}
