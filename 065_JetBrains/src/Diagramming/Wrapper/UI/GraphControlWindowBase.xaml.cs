/*
 * Code-behind for a user control whose content is loaded from its XAML.
 */
using System.Windows.Controls;

namespace JetBrains.Diagramming.Wrapper.UI
{
  public partial class GraphControlWindowBase : UserControl
  {
    public GraphControlWindowBase()
    {
      InitializeComponent();
    }
  }
}
