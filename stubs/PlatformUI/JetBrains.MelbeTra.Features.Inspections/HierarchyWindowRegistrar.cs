// Stand-in for the product's tool window of hierarchies and diagrams (a window of the IDE's host, not rebuilt): it shows
// one content at a time, with its title and icon, until the next is shown.
using System;
using System.Windows.Controls;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.DataFlow;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Features.Inspections
{
  [JetBrains.ProjectModel.SolutionComponent]
  public class HierarchyWindowRegistrar
  {
    protected readonly Lifetime myLifetime;
    protected readonly ToolWindowManager myToolWindowManager;
    /// <summary>Whether the host has tool windows, where a hierarchy is shown.</summary>
    protected readonly bool myToolWindowsAllowed;

    public HierarchyWindowRegistrar()
    {
    }

    /// <summary>The registrar of a solution, whose hierarchies are shown in tool windows while the lifetime lasts.</summary>
    public HierarchyWindowRegistrar(Lifetime lifetime, ISolution solution, ToolWindowManager toolWindowManager)
    {
      myLifetime = lifetime;
      myToolWindowManager = toolWindowManager;
      myToolWindowsAllowed = toolWindowManager != null;
    }

    /// <summary>Shows a browser's tree; the host here shows none (the product's interactive registrar does).</summary>
    public virtual void Show(TreeModelBrowserDescriptor browserDescriptor)
    {
    }

    public Control Content { get; private set; }

    public string Title { get; private set; }

    /// <summary>The close action is called when the window closes; the host here never closes it.</summary>
    public void Show(Control content, string title, IProperty<IconId> icon, Action onClose)
    {
      Content = content;
      Title = title;
    }
  }
}
