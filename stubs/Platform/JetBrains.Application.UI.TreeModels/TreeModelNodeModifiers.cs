// Stand-in for the platform's marks of how views treat a tree node: with no notifications of its changes, always with
// its expander, or marked as repeating a node above it.
using System;

namespace JetBrains.Application.UI.TreeModels
{
  [Flags]
  public enum TreeModelNodeModifiers
  {
    None = 0,
    DisableNotifications = 1,
    ExpandCollapseIcon = 2,
    RecursionIndicator = 4
  }
}
