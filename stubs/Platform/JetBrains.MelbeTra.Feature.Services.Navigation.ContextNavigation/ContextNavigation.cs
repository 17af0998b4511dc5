// Stand-in for the platform's navigation offered from a place in the code: its text, icon, group and what it does.
using System;
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation
{
  public class ContextNavigation
  {
    public ContextNavigation(string text, IconId icon, NavigationActionGroup group, Action execute)
    {
      Text = text;
      Icon = icon;
      Group = group;
      Execute = execute;
    }

    /// <summary>A navigation with its description and its shortcut's text, if any.</summary>
    public ContextNavigation(string text, IconId icon, NavigationActionGroup group, Action execute, string description, string shortcut)
      : this(text, icon, group, execute)
    {
    }

    public string Text { get; }

    public IconId Icon { get; }

    public NavigationActionGroup Group { get; }

    public Action Execute { get; }
  }
}
