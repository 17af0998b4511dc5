/*
 * Code-behind half of a partial WPF UserControl for the architecture graph, with an empty
 * constructor.
 */
using System.Windows.Controls;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.UI
{
  /// <summary>
  /// Interaction logic for ArchitectureGraphControl.xaml
  /// </summary>
  public partial class ArchitectureGraphControl : UserControl
  {
    public ArchitectureGraphControl()
    {
    }
  }
}
