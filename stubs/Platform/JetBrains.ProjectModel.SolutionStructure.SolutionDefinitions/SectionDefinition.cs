// Stand-in for the platform's section of a solution file: its name and when it is read (its value), its properties as
// its items.
namespace JetBrains.ProjectModel.SolutionStructure.SolutionDefinitions
{
  public sealed class SectionDefinition : SolutionDefinitionItem
  {
    public SectionDefinition(string sectionName, string sectionValue)
    {
      SectionName = sectionName;
      SectionValue = sectionValue;
    }

    public string SectionName { get; }

    public string SectionValue { get; }
  }
}
