// Stand-in for the integration's WPF panel of an asynchronous live tree browser (a host control, not rebuilt): the grid
// of the descriptor's root nodes, for the lifetime; a node expanded in it has its children built by the descriptor.
using System.Windows;
using System.Windows.Controls;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Tree.Async;

namespace JetBrains.Platform.VisualStudio.Util.TreeGridBrowser
{
  public class AsyncLiveTreeModelPanel : DockPanel
  {
    public AsyncLiveTreeModelPanel(Lifetime lifetime, AsyncLiveTreeModelBrowserDescriptor descriptor)
    {
      Descriptor = descriptor;
      GridView = new AsyncTreeGridView {ItemsSource = descriptor.Model.Roots};
      GridView.Expanded += item =>
      {
        if (item is JetBrains.Application.UI.TreeModels.TreeModelNode node)
          descriptor.OnExpanded(node);
      };
      Children.Add(GridView);
    }

    public AsyncLiveTreeModelBrowserDescriptor Descriptor { get; }

    public AsyncTreeGridView GridView { get; }

    /// <summary>The panel's bounds on the screen, in physical pixels.</summary>
    public Rect GetElementBoundsInScreenPixels() =>
      new Rect(PointToScreen(new Point(0, 0)), PointToScreen(new Point(ActualWidth, ActualHeight)));
  }
}
