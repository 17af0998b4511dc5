using System.Windows.Media;
using zaldaNia.jalsaTro.UI.Drawing;

namespace JetBrains.Diagramming.Wrapper
{
    public class GroupNodeControl : NodeControl
    {
        public SolidColorBrush BackgroundBrush { get; set; }

        public GroupNodeControl(SolidColorBrush backgroundBrush)
        {
            // The constructor argument is ignored, and the background is always blue.
            BackgroundBrush = Brushes.Blue;
        }
    }
}
