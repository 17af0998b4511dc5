// Stand-in for the platform's declaration of a tool window on its descriptor: its persisted id, text, icon, docking, type
// and the view model of its first instance. A descriptor is a shell component, made by the container as the others.
using System;

namespace JetBrains.Application.UI.ToolWindowManagement
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ToolWindowDescriptorAttribute : ShellComponentAttribute
  {
    public ToolWindowDescriptorAttribute()
    {
    }

    /// <summary>A descriptor made as the instantiation says.</summary>
    public ToolWindowDescriptorAttribute(JetBrains.Application.Parts.Instantiation instantiation) : base(instantiation)
    {
    }

    public string ProductNeutralId { get; set; }

    public string Text { get; set; }

    public Type Icon { get; set; }

    public ToolWindowVisibilityPersistenceScope VisibilityPersistenceScope { get; set; }

    public ToolWindowInitialDocking InitialDocking { get; set; }

    public ToolWindowType Type { get; set; }

    /// <summary>Whether a window of several instances stays once its last tab is closed.</summary>
    public bool MultiInstanceStayAfterClosingLastTab { get; set; }

    /// <summary>The view model of the first instance, for UI automation.</summary>
    public Type FirstInstanceAutomation { get; set; }
  }
}
