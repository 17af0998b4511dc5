/*
 * Holds the saved layout of the refactoring wizard dialog, grouped under the dialog window
 * settings and limited to the interactive UI zone.
 */
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Settings;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.UI.Settings;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI
{
  [SettingsKey(typeof(DialogWindowsSettings), "Refactoring wizard dialog layout")]
  [ZoneMarker(new[] { typeof(IUIInteractiveEnvZone) })]
  public class RefactoringWizardWindowSettings
  {
    // Stored relative to the main window, so the dialog's top center can be placed again relative
    // to wherever that window is.
    [SettingsEntry(null, "Relative position of the top-center point of the refactorings window")]
    public PointRelativeToMainWindow Location;
  }
}
