/*
 * Shell component that suppresses disk operations for file settings storages and lets every file
 * edit through.
 */
using JetBrains.Application;
using JetBrains.Application.Settings.Storage.Persistence;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.TestFramework.Components.Settings
{
  [ShellComponent]
  public class SuppressDiskStorages : IFileSettingsStorageBehaviorProvider
  {
    void IFileSettingsStorageBehaviorProvider.Bind(Lifetime lifetime, IFileSettingsStorageBehavior behavior)
    {
      // A fresh object is a distinct suppression token, added for the given lifetime, so
      // suppression holds as long as that lifetime is alive.
      behavior.DiskOperationSuppression.Add(lifetime, new object());
    }

    public bool QueryEditFile(FileSystemPath path)
    {
      // Always true, whatever the path.
      return true;
    }
  }
}
