// Stand-in for the platform's manager of the key-value databases' drivers: it opens a database in a folder, or in memory.
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.PersistentMap
{
  [ShellComponent]
  public class DbDriverManager
  {
    public IKeyValueDb OpenDatabase(Lifetime lifetime, FileSystemPath folder) => new KeyValueDb(lifetime, folder);
  }
}
