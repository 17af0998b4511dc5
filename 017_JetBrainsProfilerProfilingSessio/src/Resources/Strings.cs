/*
 * Serves localized strings as static properties, each read from one shared ResourceManager on
 * every access under a key equal to the property's own name. Because nothing is cached, the
 * current UI culture at the moment of the read decides which text comes back.
 */
using System.Resources;

namespace JetBrains.Profiler.ProfilingSessions.Resources
{
  /// <summary>
  /// The part's localized strings, looked up by name in its resource store; the settings keys name them as their
  /// descriptions. The store itself is not in this repository.
  /// </summary>
  public static class Strings
  {
    /// <summary>
    /// The base name is the class's full name and the assembly is this class's own, so the embedded
    /// resources must be named after this class. The manager is created once, when the type is
    /// first used.
    /// </summary>
    private static readonly ResourceManager ourResourceManager = new ResourceManager(typeof(Strings).FullName, typeof(Strings).Assembly);

    /// <summary>
    /// The key is produced by nameof, so renaming a property through refactoring also changes the
    /// key it reads, and the resource entry must be renamed with it. ResourceManager.GetString
    /// returns null for a key that no culture's resources hold.
    /// </summary>
    public static string CommandLineSettingDescription => ourResourceManager.GetString(nameof(CommandLineSettingDescription));
    public static string ConfigurationXmlSettingDescription => ourResourceManager.GetString(nameof(ConfigurationXmlSettingDescription));
    public static string EndTimeUtcSettingDescription => ourResourceManager.GetString(nameof(EndTimeUtcSettingDescription));
    public static string IdSettingDescription => ourResourceManager.GetString(nameof(IdSettingDescription));
    public static string IndexFilePathSettingDescription => ourResourceManager.GetString(nameof(IndexFilePathSettingDescription));
    public static string IsFavoriteSettingDescription => ourResourceManager.GetString(nameof(IsFavoriteSettingDescription));
    public static string LastAccessDateUtcSettingDescription => ourResourceManager.GetString(nameof(LastAccessDateUtcSettingDescription));
    public static string ModuleSettingDescription => ourResourceManager.GetString(nameof(ModuleSettingDescription));
    /// <summary>
    /// This key is separate from ModuleSettingDescription above, so each needs its own resource
    /// entry.
    /// </summary>
    public static string ModulesSettingDescription => ourResourceManager.GetString(nameof(ModulesSettingDescription));
    public static string NameSettingDescription => ourResourceManager.GetString(nameof(NameSettingDescription));
    public static string ProcessNameSettingDescription => ourResourceManager.GetString(nameof(ProcessNameSettingDescription));
    public static string RecentSnapshotIndexFilePathIdMappingSettingDescription => ourResourceManager.GetString(nameof(RecentSnapshotIndexFilePathIdMappingSettingDescription));
    public static string RecentSnapshotInfoSettingDescription => ourResourceManager.GetString(nameof(RecentSnapshotInfoSettingDescription));
    public static string RecentSnapshotModuleInfoSettingDescription => ourResourceManager.GetString(nameof(RecentSnapshotModuleInfoSettingDescription));
    public static string ShouldBeRemovedSettingDescription => ourResourceManager.GetString(nameof(ShouldBeRemovedSettingDescription));
    public static string ShowInListSettingDescription => ourResourceManager.GetString(nameof(ShowInListSettingDescription));
    public static string StartTimeUtcSettingDescription => ourResourceManager.GetString(nameof(StartTimeUtcSettingDescription));
    public static string StateSettingDescription => ourResourceManager.GetString(nameof(StateSettingDescription));
    /// <summary>
    /// Like every property here, this one queries the manager on each read, so a culture change
    /// takes effect on the next access.
    /// </summary>
    public static string UnpackedIndexFilePathSettingDescription => ourResourceManager.GetString(nameof(UnpackedIndexFilePathSettingDescription));
  }
}
