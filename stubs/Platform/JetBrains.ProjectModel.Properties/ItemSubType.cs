// Stand-in for the platform's kinds of designer of a project file (the SubType of its MSBuild item).
namespace JetBrains.ProjectModel.Properties
{
  public enum ItemSubType
  {
    DEFAULT,
    CODE,
    COMPONENT,
    DESIGNER,
    FORM,
    USERCONTROL
  }
}
