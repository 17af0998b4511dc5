// Stand-in for the platform's policy of a shell over the outcome of its licence check: whether the licence dialog is
// shown, and whether the shell ends.
namespace JetBrains.Application.UI.License.License2
{
  public interface ILicenseCheckPolicy
  {
    bool DoShowLicenseDialog(LicenseViewModel model);

    bool DoShutdownShell(LicenseViewModel model);
  }
}
