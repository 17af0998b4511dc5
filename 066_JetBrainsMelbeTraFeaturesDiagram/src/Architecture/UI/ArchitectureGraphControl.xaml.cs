namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.UI
{
  using System.Windows.Controls;

  /// <summary> Interaction logic for GraphControl.xaml. </summary>
  public partial class ArchitectureGraphControl
  {
  }
}
