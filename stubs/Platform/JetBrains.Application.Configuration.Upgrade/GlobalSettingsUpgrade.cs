// Stand-in for the platform's upgrade of the global settings of an older version of the product when the shell starts
// (there are no older versions' settings here, so it finds none).
namespace JetBrains.Application.Configuration.Upgrade
{
  [ShellComponent]
  public class GlobalSettingsUpgrade
  {
  }
}
