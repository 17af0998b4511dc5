// Stand-in for the platform's list of MSBuild properties that features ask to keep with each configuration of a
// project; none are asked here.
using System.Collections.Generic;
using JetBrains.Application;

namespace JetBrains.ProjectModel.Impl.Build
{
  [ShellComponent]
  public class ProjectPropertiesRequests
  {
    public IEnumerable<string> RequestedProperties { get; } = new List<string>();
  }
}
