// Stand-in for the standalone shell's docking area as its docking controls see it: the dock site of the main window.
using ActiproSoftware.Windows.Controls.Docking;
using JetBrains.DataFlow;

namespace JetBrains.Standalone.TabWell.StdApplicationUI.Docking
{
  public interface IActiProDockingManager
  {
    /// <summary>The dock site, once the main window is made; null before.</summary>
    IProperty<DockSite> DockSite { get; }
  }
}
