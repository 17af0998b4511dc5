// Stand-in for the product's tool window of hierarchies and diagrams (a window of the IDE's host, not rebuilt): it shows
// one content at a time, with its title and icon, until the next is shown.
using System;
using System.Windows.Controls;
using JetBrains.DataFlow;
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Features.Inspections
{
  [JetBrains.ProjectModel.SolutionComponent]
  public class HierarchyWindowRegistrar
  {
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
