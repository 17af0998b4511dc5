using System.Windows.Media;
using zaldaNia.jalsaTro.UI.Drawing;

namespace JetBrains.Diagramming.Wrapper
{
    public class GroupNodeControl : NodeControl
    {
        public SolidColorBrush BackgroundBrush { get; set; }

        public GroupNodeControl(SolidColorBrush backgroundBrush)
        {
            // The background uses the brush passed to the constructor.
            BackgroundBrush = backgroundBrush;
        }
    }
}
