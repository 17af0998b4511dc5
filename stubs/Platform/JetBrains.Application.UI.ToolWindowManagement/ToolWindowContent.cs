// Stand-in for the platform's content of a tool window: its title and what it shows.
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.ToolWindowManagement
{
  public class ToolWindowContent
  {
    public IProperty<string> Title { get; } = new Property<string>("Title");

    /// <summary>What the window shows.</summary>
    public IProperty<object> Control { get; } = new Property<object>("Control");
  }
}
