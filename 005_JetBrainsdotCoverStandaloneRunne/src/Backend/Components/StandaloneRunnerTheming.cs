/*
 * Sets the dock site background and the status bar background to the system control colour, and
 * the status bar text to the system control text colour.
 */
using System.Drawing;
using JetBrains.Application;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Standalone.Shell.Components.Theming;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Components
{
  [ShellComponent]
  internal class StandaloneRunnerTheming : StandaloneThemeColorFiller
  {
    public override void FillColorTheme(ColorTheme theme)
    {
      theme.SetGDIColor(ThemeColor.ActiProDockSiteBackground, SystemColors.Control);
      theme.SetGDIColor(ThemeColor.StatusBarBackground, SystemColors.Control);
      theme.SetGDIColor(ThemeColor.StatusBarForeground, SystemColors.ControlText);
    }
  }
}
