// Stand-in for the platform's ways an action group shows inside its parent menu.
using System;

namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu
{
  [Flags]
  public enum ActionGroupInsertStyles
  {
    None = 0,
    Separated = 1,
    Submenu = 2,
    Inline = 4,
    Embedded = 8,
    VisualElements = 16,
    /// <summary>Put first among the parent's entries.</summary>
    First = 32,
    /// <summary>Put with the group that it names, before it.</summary>
    BeforeWith = 64,
    /// <summary>A group of its own, not put in a parent.</summary>
    Standalone = 128,
    /// <summary>Shown in each of the parent's forms, its menu and its bar.</summary>
    All = 256,
    /// <summary>A top-level menu of its own.</summary>
    TopLevelMenu = 512,
    /// <summary>A top-level group put before the first group of the parent that is not one.</summary>
    TopLevelBeforeFirstNonTopLevel = 1024
  }
}
