// Stand-in for the platform's settings schema as a shell component: the description of a settings key class.
namespace JetBrains.Application.Settings
{
  public interface ISettingsSchema
  {
    SettingsIndexedKey GetIndexedKey<TKeyClass>();
  }
}
