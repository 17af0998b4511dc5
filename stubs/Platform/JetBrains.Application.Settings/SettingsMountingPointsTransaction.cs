// Stand-in for the platform's transaction of a settings store's mount points, under which a diff script's steps are
// run (the stand-in's stores write at once, so it holds nothing).
namespace JetBrains.Application.Settings
{
  public sealed class SettingsMountingPointsTransaction
  {
  }
}
