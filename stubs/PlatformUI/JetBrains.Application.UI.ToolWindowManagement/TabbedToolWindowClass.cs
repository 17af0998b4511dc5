// Stand-in for the platform's class of a tool window with tabs: the instance active among its tabs and the frame of each
// (the host draws them). Each registered instance is a tab of its own, whose content is made when its control is first
// needed; closing a tab that asks first lets the handlers of QueryCloseInstances cancel it.
using System;
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.ToolWindowManagement
{
  public class TabbedToolWindowClass : ToolWindowClass
  {
    private readonly Dictionary<ToolWindowInstance, ToolWindowFrame> myFrames = new Dictionary<ToolWindowInstance, ToolWindowFrame>();

    public TabbedToolWindowClass(Type descriptorType) : base(descriptorType)
    {
    }

    public IProperty<ToolWindowInstance> ActiveInstance { get; } = new Property<ToolWindowInstance>("TabbedToolWindowClass.ActiveInstance");

    /// <summary>Fired before tabs that ask first (QueryClose) close; a handler that sets Cancel keeps them open.</summary>
    public ISignal<QueryCloseInstancesEventArgs> QueryCloseInstances { get; } = new Signal<QueryCloseInstancesEventArgs>("TabbedToolWindowClass.QueryCloseInstances");

    /// <summary>A new tab, open while the lifetime lasts; its content is made for the tab's lifetime, given the tab.</summary>
    public new ToolWindowInstance RegisterInstance(Lifetime lifetime, string title, IconId icon,
      Func<Lifetime, ToolWindowInstance, object> createContent)
    {
      var instance = new ToolWindowInstance(this, createContent);
      AddRegistered(instance);
      instance.Title.Value = title;
      instance.Active.Change.Advise(instance.Lifetime, (bool active) =>
      {
        if (active)
          ActiveInstance.Value = instance;
      });
      instance.Lifetime.OnTermination(() =>
      {
        if (ActiveInstance.Value == instance)
          ActiveInstance.Value = null;
      });
      lifetime.OnTermination(instance.Close);
      return instance;
    }

    /// <summary>False when a handler of QueryCloseInstances keeps the tab open.</summary>
    internal bool QueryCloseInstance(ToolWindowInstance instance)
    {
      var args = new QueryCloseInstancesEventArgs(new[] {instance});
      QueryCloseInstances.Fire(args);
      return !args.Cancel;
    }

    /// <summary>The frame of the instance; null when it has none.</summary>
    public ToolWindowFrame GetFrame(ToolWindowInstance instance)
    {
      lock (myFrames)
      {
        if (!myFrames.TryGetValue(instance, out var frame) && instance != null)
          myFrames[instance] = frame = new ToolWindowFrame();
        return frame;
      }
    }
  }
}
