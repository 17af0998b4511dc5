// Stand-in for the platform's behaviour of a settings file storage: while an item is in its suppression of disk
// operations, it neither reads nor writes its file.
using System.Collections.Generic;

namespace JetBrains.Application.Settings.Storage.Persistence
{
  public interface IFileSettingsStorageBehavior
  {
    ICollection<object> DiskOperationSuppression { get; }
  }
}
