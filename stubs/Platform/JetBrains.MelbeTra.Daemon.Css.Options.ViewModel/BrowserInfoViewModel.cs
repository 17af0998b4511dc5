// Stand-in for the language engine's view model of a browser's entry in the CSS options (an engine, not rebuilt).
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.Daemon.Css.Options.ViewModel
{
  public class BrowserInfoViewModel : AAutomation
  {
  }
}
