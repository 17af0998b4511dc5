// Stand-in for the platform's item of a solution file's definition (a project, a section, a property), with its items.
using System.Collections.Generic;

namespace JetBrains.ProjectModel.SolutionStructure.SolutionDefinitions
{
  public abstract class SolutionDefinitionItem
  {
    public IList<SolutionDefinitionItem> Items { get; } = new List<SolutionDefinitionItem>();
  }
}
