// Stand-in for the platform's classes of tool windows, one a descriptor.
using System;
using System.Collections.Generic;

namespace JetBrains.Application.UI.ToolWindowManagement
{
  public class ToolWindowClasses
  {
    private readonly Dictionary<Type, ToolWindowClass> myClasses = new Dictionary<Type, ToolWindowClass>();

    public ToolWindowClass this[ToolWindowDescriptor descriptor] => Get(descriptor.GetType());

    public ToolWindowClass GetItem<TDescriptor>() where TDescriptor : ToolWindowDescriptor => Get(typeof(TDescriptor));

    /// <summary>The class of the descriptor's type.</summary>
    public ToolWindowClass GetItem(Type descriptorType) => Get(descriptorType);

    private ToolWindowClass Get(Type descriptorType)
    {
      lock (myClasses)
      {
        if (!myClasses.TryGetValue(descriptorType, out var toolWindowClass))
          myClasses[descriptorType] = toolWindowClass = IsTabbed(descriptorType)
            ? new TabbedToolWindowClass(descriptorType)
            : new ToolWindowClass(descriptorType);
        return toolWindowClass;
      }
    }

    /// <summary>A descriptor whose attribute declares a window of tabs gets a class of tabs.</summary>
    private static bool IsTabbed(Type descriptorType) =>
      ((ToolWindowDescriptorAttribute) Attribute.GetCustomAttribute(descriptorType, typeof(ToolWindowDescriptorAttribute)))?.Type == ToolWindowType.Tab;
  }
}
