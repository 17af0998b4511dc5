/*
 * A node control for group nodes that carries the background brush given at construction.
 */
using System.Windows.Media;
using zaldaNia.jalsaTro.UI.Drawing;

namespace JetBrains.Diagramming.Wrapper
{
  public class GroupNodeControl : NodeControl
  {
    public SolidColorBrush BackgroundBrush { get; set; }

    public GroupNodeControl(SolidColorBrush backgroundBrush)
    {
      BackgroundBrush = backgroundBrush;
    }
  }
}
