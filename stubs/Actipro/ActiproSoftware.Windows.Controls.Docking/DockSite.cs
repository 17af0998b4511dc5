// Stand-in for the docking controls' dock site: the WPF control that holds the docked windows and the tabbed documents,
// drawn with the brushes and sizes that its resources give under the themes' keys.
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
  public class DockSite : Control
  {
  }
}
