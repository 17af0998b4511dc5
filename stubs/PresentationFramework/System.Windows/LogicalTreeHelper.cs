// Stand-in for WPF's walk of the logical tree (PresentationFramework; test-only WPF under Mono): an element's children
// are a content control's content, a panel's elements and a list's items.
using System.Collections;
using System.Linq;

namespace System.Windows
{
  public static class LogicalTreeHelper
  {
    public static IEnumerable GetChildren(DependencyObject current)
    {
      switch (current)
      {
        case Controls.ContentControl contentControl:
          return contentControl.Content != null ? new[] {contentControl.Content} : new object[0];
        case Controls.Panel panel:
          return panel.Children.ToArray();
        case Controls.ItemsControl itemsControl:
          return itemsControl.Items.ItemsShown.ToArray();
        default:
          return new object[0];
      }
    }
  }
}
