// Stand-in for the platform's kinds of change to a settings key instance.
namespace JetBrains.Application.Settings
{
  public enum SettingsChangeType
  {
    Add,
    Update,
    Delete
  }
}
