// Stand-in for the platform's open instance of a tool window: whether it is visible or active, and its content.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.ToolWindowManagement
{
  public class ToolWindowInstance
  {
    private readonly LifetimeDefinition myDefinition = new LifetimeDefinition();

    public ToolWindowInstance(ToolWindowClass toolWindowClass)
    {
      Class = toolWindowClass;
      Visible = new Property<bool>(Lifetime, "ToolWindowInstance.Visible");
      Active = new Property<bool>(Lifetime, "ToolWindowInstance.Active");
    }

    public ToolWindowClass Class { get; }

    /// <summary>Lives while the instance is open.</summary>
    public Lifetime Lifetime => myDefinition.Lifetime;

    public object Content { get; set; }

    public IProperty<bool> Visible { get; }

    public IProperty<bool> Active { get; }

    public void Show(bool activate)
    {
      Visible.Value = true;
      if (activate)
        Active.Value = true;
    }

    public void Close()
    {
      Visible.Value = false;
      Active.Value = false;
      myDefinition.Terminate();
    }
  }
}
