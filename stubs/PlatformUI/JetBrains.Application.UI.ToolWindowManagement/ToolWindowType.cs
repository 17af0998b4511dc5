// Stand-in for the platform's types of tool windows.
namespace JetBrains.Application.UI.ToolWindowManagement
{
  public enum ToolWindowType
  {
    SingletonToolWindow,
    Output,
    MultiInstance,
    Tab
  }
}
