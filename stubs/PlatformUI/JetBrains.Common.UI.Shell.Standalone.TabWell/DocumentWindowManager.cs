// Stand-in for the standalone profiling products' manager of document windows (the tab well's tabs; UI of the host, not
// rebuilt): it opens a document window for a content while the lifetime lasts, and lists the windows open.
using System;
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Lifetimes;

namespace JetBrains.Common.UI.Shell.Standalone.TabWell
{
  [ShellComponent]
  public class DocumentWindowManager
  {
    private readonly List<FramedDocumentWindow> myWindows = new List<FramedDocumentWindow>();

    public IList<FramedDocumentWindow> Windows => myWindows.AsReadOnly();

    /// <summary>Opens a window, while the lifetime lasts, whose content the function builds with the window and its
    /// lifetime.</summary>
    public void ShowContent(Lifetime lifetime, Func<Lifetime, FramedDocumentWindow, object> buildContent)
    {
      var window = new FramedDocumentWindow();
      myWindows.Add(window);
      lifetime.OnTermination(() => myWindows.Remove(window));
      window.Content = buildContent(lifetime, window);
    }
  }
}
