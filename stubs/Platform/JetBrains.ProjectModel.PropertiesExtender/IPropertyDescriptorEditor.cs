// Stand-in for the platform's editor of an extended property of a project's item.
namespace JetBrains.ProjectModel.PropertiesExtender
{
  public interface IPropertyDescriptorEditor
  {
  }
}
