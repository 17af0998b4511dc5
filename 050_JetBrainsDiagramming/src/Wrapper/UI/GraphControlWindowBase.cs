using System.Windows.Controls;

namespace JetBrains.Diagramming.Wrapper.UI
{
  public partial class GraphControlWindowBase : UserControl
  {
    /// <summary>
    /// Hosts a single jalsaTro GraphControl defined in the matching XAML.
    /// </summary>
    public GraphControlWindowBase()
    {
      InitializeComponent();
    }
  }
}
