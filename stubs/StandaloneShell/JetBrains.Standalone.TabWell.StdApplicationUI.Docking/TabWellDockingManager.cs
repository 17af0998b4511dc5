// Stand-in for the standalone shell's docking area (the host's main window, not rebuilt): it keeps the document and
// tool windows made while their lifetimes last and which of them is active; a window that is activated or shown
// becomes the active one, and one closed or ended stops being it. Nothing is drawn.
using JetBrains.Application;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Standalone.TabWell.StdApplicationUI.Docking
{
  [ShellComponent]
  public class TabWellDockingManager : ITabWellDockingManager
  {
    public TabWellDockingManager(Lifetime lifetime)
    {
      ActiveWindow = new Property<FramedWindowBase>(lifetime, "TabWellDockingManager.ActiveWindow");
    }

    public IProperty<FramedWindowBase> ActiveWindow { get; }

    public FramedDocumentWindow CreateDocumentWindow(Lifetime lifetime, string title, string fileName) =>
      Follow(lifetime, new FramedDocumentWindow {Title = title});

    public FramedToolWindow CreateToolWindow(Lifetime lifetime, ToolWindowDescriptor descriptor) => Follow(lifetime, new FramedToolWindow());

    public void ShowWindow(FramedWindowBase framedWindow, bool focus) => framedWindow.Activated.Fire();

    /// <summary>Closes the window's tab, as the user does.</summary>
    public void CloseWindow(FramedWindowBase framedWindow) => framedWindow.Frame.Closed.Fire();

    private TWindow Follow<TWindow>(Lifetime lifetime, TWindow window) where TWindow : FramedWindowBase
    {
      window.Activated.Advise(lifetime, () => ActiveWindow.Value = window);
      window.Frame.Closed.Advise(lifetime, () => Leave(window));
      lifetime.OnTermination(() => Leave(window));
      return window;
    }

    private void Leave(FramedWindowBase window)
    {
      if (ActiveWindow.Value == window)
        ActiveWindow.Value = null;
    }
  }
}
