// Stand-in for the platform's marks of how views treat a tree node: with no notifications of its changes, or always with
// its expander.
using System;

namespace JetBrains.Application.UI.TreeModels
{
  [Flags]
  public enum TreeModelNodeModifiers
  {
    None = 0,
    DisableNotifications = 1,
    ExpandCollapseIcon = 2
  }
}
