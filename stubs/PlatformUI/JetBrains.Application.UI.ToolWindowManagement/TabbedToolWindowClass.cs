// Stand-in for the platform's class of a tool window with tabs: the instance active among its tabs and the frame of each
// (the host draws them).
using System;
using System.Collections.Generic;
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.ToolWindowManagement
{
  public class TabbedToolWindowClass : ToolWindowClass
  {
    private readonly Dictionary<ToolWindowInstance, ToolWindowFrame> myFrames = new Dictionary<ToolWindowInstance, ToolWindowFrame>();

    public TabbedToolWindowClass(Type descriptorType) : base(descriptorType)
    {
    }

    public IProperty<ToolWindowInstance> ActiveInstance { get; } = new Property<ToolWindowInstance>("TabbedToolWindowClass.ActiveInstance");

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
