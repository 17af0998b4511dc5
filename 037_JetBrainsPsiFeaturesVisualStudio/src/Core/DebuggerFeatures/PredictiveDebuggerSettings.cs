using System.Reflection;
using JetBrains.Application.Settings;

namespace JetBrains.PsiFeatures.VisualStudio.Core.DebuggerFeatures
{
  /// <summary>
  /// Settings of the predictive debugger; it runs only when asked unless set to run automatically.
  /// </summary>
  [SettingsKey(typeof(Missing), "Predictive debugger settings")]
  public class PredictiveDebuggerSettings
  {
    [SettingsEntry(false, "Run the predictive debugger without pressing its button")]
    public bool PredictiveDebuggerRunAutomatically;
  }
}
