// Stand-in for the standalone shell's default policy over its licence check (the licence dialog is the host's, not
// rebuilt): it always refuses, asking for the dialog and ending the shell.
using JetBrains.Application;
using JetBrains.Application.UI.License.License2;

namespace JetBrains.Standalone.Shell.License
{
  [ShellComponent]
  public class StandaloneLicenseCheckPolicy : ILicenseCheckPolicy
  {
    public bool DoShowLicenseDialog(LicenseViewModel model) => true;

    public bool DoShutdownShell(LicenseViewModel model) => true;
  }
}
