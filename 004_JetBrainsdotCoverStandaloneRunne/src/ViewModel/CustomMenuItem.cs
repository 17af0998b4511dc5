/*
 * Menu entry that wraps an icon, a name and an Action to run, filling the other IMainMenuItem and
 * IMenuNode members with fixed empty values.
 */
using System;
using JetBrains.UI.Icons;
using JetBrains.Util;
namespace JetBrains.dotCover.StandaloneRunner.History.ViewModel
{
  public sealed class CustomMenuItem : IMainMenuItem, IMenuNode
  {
    public Action ExecuteCallback { get; }

    /// <summary>
    /// Every instance reports Id 0, so Id cannot tell custom items apart.
    /// </summary>
    public int Id
    {
      get
      {
        return 0;
      }
    }

    public IconId Image { get; }

    public string Name { get; }

    public string Description
    {
      get
      {
        return null;
      }
    }

    public IProfileMenuNode[] ProfileNodes
    {
      get
      {
        return EmptyArray<IProfileMenuNode>.Instance;
      }
    }

    public CustomMenuItem(IconId image, string name, Action execute)
    {
      Name = name;
      Image = image;
      ExecuteCallback = execute;
    }
  }
}
