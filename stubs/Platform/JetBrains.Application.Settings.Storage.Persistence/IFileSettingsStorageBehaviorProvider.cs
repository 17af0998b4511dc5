// Stand-in for the platform's providers of a settings file storage's behaviour: each binds to the behaviour of a storage
// for its lifetime, and approves edits of its file.
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.Settings.Storage.Persistence
{
  public interface IFileSettingsStorageBehaviorProvider
  {
    void Bind(Lifetime lifetime, IFileSettingsStorageBehavior behavior);

    bool QueryEditFile(FileSystemPath path);
  }
}
