// Stand-in for the platform's caches of the shell, kept in one key-value database: made by the shell, in the caches'
// folder of the user's local data when the caches persist, else in memory and dropped at the end.
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.PersistentMap
{
  public class ShellCaches
  {
    public ShellCaches(IKeyValueDb db)
    {
      Db = db;
    }

    public ShellCaches(Lifetime lifetime, ILogger logger, DbDriverManager dbDriverManager, IApplicationHost applicationHost,
      PolymorphicMarshallers polymorphicMarshallers, IShellLocks locks)
    {
      var folder = PersistCaches
        ? FileSystemPath.Parse(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData)).Combine("JetBrains").Combine("ShellCaches")
        : null;
      Db = dbDriverManager.OpenDatabase(lifetime, folder);
      Db.RemoveOnClose = !PersistCaches;
    }

    public IKeyValueDb Db { get; }

    /// <summary>Whether the caches are kept on disk from one run to the next.</summary>
    protected virtual bool PersistCaches => true;
  }
}
