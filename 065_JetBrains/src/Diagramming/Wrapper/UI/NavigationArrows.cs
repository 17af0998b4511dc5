using System.Windows;
using System.Windows.Controls;

namespace JetBrains.Diagramming.Wrapper.UI
{
  /// <summary>
  /// Interaction logic for NavigationArrowsControl.xaml
  /// </summary>
  public partial class NavigationArrows : UserControl
  {
    /// <summary>
    /// The markup this loads declares no content.
    /// </summary>
    public NavigationArrows()
    {
      InitializeComponent();
    }
  }
}
