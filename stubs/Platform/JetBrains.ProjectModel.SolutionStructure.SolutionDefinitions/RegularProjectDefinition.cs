// Stand-in for the platform's project of a solution file that is no solution folder: its file and GUID, its sections
// as its items.
using System;
using JetBrains.Util;

namespace JetBrains.ProjectModel.SolutionStructure.SolutionDefinitions
{
  public sealed class RegularProjectDefinition : SolutionDefinitionItem
  {
    public RegularProjectDefinition(FileSystemPath location, Guid projectGuid)
    {
      Location = location;
      ProjectGuid = projectGuid;
    }

    public FileSystemPath Location { get; }

    public Guid ProjectGuid { get; }
  }
}
