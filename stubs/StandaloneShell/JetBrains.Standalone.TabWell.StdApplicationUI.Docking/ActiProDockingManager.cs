// Stand-in for the standalone shell's docking controls (the host's main window, not rebuilt): the dock site is made
// with the main window, which the host shows; here none is made, so it stays null.
using ActiproSoftware.Windows.Controls.Docking;
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Standalone.TabWell.StdApplicationUI.Docking
{
  [ShellComponent]
  public class ActiProDockingManager : IActiProDockingManager
  {
    public ActiProDockingManager(Lifetime lifetime)
    {
      DockSite = new Property<DockSite>(lifetime, "ActiProDockingManager.DockSite");
    }

    public IProperty<DockSite> DockSite { get; }
  }
}
