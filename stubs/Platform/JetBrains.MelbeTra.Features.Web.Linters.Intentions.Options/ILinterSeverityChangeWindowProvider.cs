// Stand-in for the web linters' window that changes a rule's severity (an engine, not rebuilt; the interactive UI gives
// it).
using JetBrains.Application.UI.Components;
using JetBrains.MelbeTra.Features.Web.Linters.Highlightings;
using JetBrains.MelbeTra.Features.Web.Linters.LinterManagement;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Features.Web.Linters.Intentions.Options
{
  public interface ILinterSeverityChangeWindowProvider
  {
    void ShowSeverityWindow(IPsiSourceFile sourceFile, IUIApplicationSimple uiApplication, ISolution solution, ITextControl textControl,
      ILinterManager linterManager, LinterHighlightingBase highlighting);
  }
}
