// Stand-in for the language engine's window that changes an inspection's severity (an engine, not rebuilt; the
// interactive UI gives it).
using JetBrains.Application.UI.Components;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Intentions.Options
{
  public interface IConfigurableSeverityChangeWindowProvider
  {
    void ShowSeverityWindow(HighlightingSettingsManager settingsManager, IPsiSourceFile sourceFile, string severityId,
      IUIApplicationSimple uiApplication, ISolution solution, ITextControl textControl);
  }
}
