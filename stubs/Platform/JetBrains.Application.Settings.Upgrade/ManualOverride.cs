// Stand-in for the platform's manual override of the settings migrations (none here: each migrator runs when asked).
namespace JetBrains.Application.Settings.Upgrade
{
  public class ManualOverride
  {
  }
}
