// Stand-in for the platform's declaration of a tool window on its descriptor: its persisted id, text, icon, docking and
// type.
using System;

namespace JetBrains.Application.UI.ToolWindowManagement
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ToolWindowDescriptorAttribute : Attribute
  {
    public string ProductNeutralId { get; set; }

    public string Text { get; set; }

    public Type Icon { get; set; }

    public ToolWindowVisibilityPersistenceScope VisibilityPersistenceScope { get; set; }

    public ToolWindowInitialDocking InitialDocking { get; set; }

    public ToolWindowType Type { get; set; }
  }
}
