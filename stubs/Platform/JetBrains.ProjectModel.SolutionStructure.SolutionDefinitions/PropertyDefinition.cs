// Stand-in for the platform's property of a section of a solution file ("name = value").
namespace JetBrains.ProjectModel.SolutionStructure.SolutionDefinitions
{
  public sealed class PropertyDefinition : SolutionDefinitionItem
  {
    public PropertyDefinition(string propertyName, string propertyValue)
    {
      PropertyName = propertyName;
      PropertyValue = propertyValue;
    }

    public string PropertyName { get; }

    public string PropertyValue { get; }
  }
}
