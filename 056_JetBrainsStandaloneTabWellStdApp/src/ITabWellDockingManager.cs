/*
 * Contract for creating document and tool windows whose lives are bound to a given lifetime,
 * showing or closing them, and exposing the active window as an observable property.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Standalone.TabWell.StdApplicationUI.Docking
{
  public interface ITabWellDockingManager
  {
    IProperty<FramedWindowBase> ActiveWindow { get; }

    FramedDocumentWindow CreateDocumentWindow([NotNull] Lifetime lifetime, string title, string fileName);
    FramedToolWindow CreateToolWindow([NotNull] Lifetime lifetime, [NotNull] ToolWindowDescriptor descriptor);
    void ShowWindow(FramedWindowBase framedWindow, bool focus);
    void CloseWindow(FramedWindowBase framedWindow);
  }
}
