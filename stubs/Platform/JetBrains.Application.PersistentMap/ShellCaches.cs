// Stand-in for the platform's caches of the shell, kept in one key-value database.
namespace JetBrains.Application.PersistentMap
{
  public class ShellCaches
  {
    public ShellCaches(IKeyValueDb db)
    {
      Db = db;
    }

    public IKeyValueDb Db { get; }
  }
}
