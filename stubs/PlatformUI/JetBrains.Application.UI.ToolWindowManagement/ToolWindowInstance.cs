// Stand-in for the platform's open instance of a tool window: whether it is visible or active, its title and content. A
// tab of a tabbed class makes its content when its control is first needed, and when it asks before closing
// (QueryClose), its class's handlers may keep it open.
using System;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.ToolWindowManagement
{
  public class ToolWindowInstance
  {
    private readonly LifetimeDefinition myDefinition = new LifetimeDefinition();
    private readonly Func<Lifetime, ToolWindowInstance, object> myCreateContent;

    public ToolWindowInstance(ToolWindowClass toolWindowClass)
    {
      Class = toolWindowClass;
      Visible = new Property<bool>(Lifetime, "ToolWindowInstance.Visible");
      Active = new Property<bool>(Lifetime, "ToolWindowInstance.Active");
      Title = new Property<string>(Lifetime, "ToolWindowInstance.Title");
      QueryClose = new Property<bool>(Lifetime, "ToolWindowInstance.QueryClose");
      Icon = new Property<JetBrains.UI.Icons.IconId>(Lifetime, "ToolWindowInstance.Icon");
    }

    /// <summary>A tab whose content the function makes when its control is first needed.</summary>
    public ToolWindowInstance(ToolWindowClass toolWindowClass, Func<Lifetime, ToolWindowInstance, object> createContent)
      : this(toolWindowClass)
    {
      myCreateContent = createContent;
    }

    public ToolWindowClass Class { get; }

    /// <summary>The frame the instance is shown in; the host's, a frame of no window here.</summary>
    public JetBrains.Application.UI.WindowManagement.WindowFrame WindowFrame { get; } = JetBrains.Application.UI.WindowManagement.WindowFrame.CreateDummyFrame(null);

    /// <summary>Lives while the instance is open.</summary>
    public Lifetime Lifetime => myDefinition.Lifetime;

    public object Content { get; set; }

    public IProperty<bool> Visible { get; }

    public IProperty<bool> Active { get; }

    public IProperty<string> Title { get; }

    public IProperty<JetBrains.UI.Icons.IconId> Icon { get; }

    /// <summary>True when the instance's class is asked before it closes.</summary>
    public IProperty<bool> QueryClose { get; }

    /// <summary>Makes the content, when it is not made yet.</summary>
    public ToolWindowInstance EnsureControlCreated()
    {
      if (Content == null && myCreateContent != null && Lifetime.IsAlive)
        Content = myCreateContent(Lifetime, this);
      return this;
    }

    /// <summary>Shows and activates the instance.</summary>
    public void Show() => Show(true);

    public void Show(bool activate)
    {
      Visible.Value = true;
      if (activate)
        Active.Value = true;
    }

    public void Close()
    {
      if (!Lifetime.IsAlive)
        return;
      if (QueryClose.Value && Class is TabbedToolWindowClass tabbed && !tabbed.QueryCloseInstance(this))
        return;
      Visible.Value = false;
      Active.Value = false;
      myDefinition.Terminate();
    }
  }
}
