// Stand-in for the platform's manager of tool windows: the class of each descriptor, made when it is first asked for.
namespace JetBrains.Application.UI.ToolWindowManagement
{
  [ShellComponent]
  public class ToolWindowManager
  {
    public ToolWindowClasses Classes { get; } = new ToolWindowClasses();
  }
}
