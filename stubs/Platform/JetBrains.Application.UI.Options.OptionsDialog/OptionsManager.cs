// Stand-in for the IDE's manager of the options dialog (a host, not rebuilt): the dialog is the host's, so a page asked
// for is fired for the host to show.
using JetBrains.Application;
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.Options.OptionsDialog
{
  [ShellComponent]
  public class OptionsManager
  {
    /// <summary>Fires the id of each options page asked to be shown.</summary>
    public Signal<string> PageShowRequested { get; } = new Signal<string>("OptionsManager.PageShowRequested");

    public void ShowOptionsModal(string pageId) => PageShowRequested.Fire(pageId);

    /// <summary>Asks for the options to show at the page, later.</summary>
    public void BeginShowOptions(string pageId) => PageShowRequested.Fire(pageId);
  }
}
