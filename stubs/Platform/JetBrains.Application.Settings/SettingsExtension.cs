// Stand-in for the platform's settings helpers.
namespace JetBrains.Application.Settings
{
  public static class SettingsExtension
  {
    /// <summary>The instance of the key TKey under the index, as the parent of indexed keys.</summary>
    public static ParentIndex ParentIndex<TKey>(object index) => new ParentIndex(typeof(TKey), index);
  }
}
