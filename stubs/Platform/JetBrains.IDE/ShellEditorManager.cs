// Stand-in for the platform's editor manager of the shell: files opened in an editor where no solution holds them; the
// host opens them its own way.
using System.Threading.Tasks;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.IDE
{
  public abstract class ShellEditorManager
  {
    /// <summary>The lifetime and the locks are for reading only.</summary>
    protected ShellEditorManager(Lifetime lifetime, IShellLocks shellLocks)
    {
    }

    public Task OpenFileAsync(VirtualFileSystemPath filePath) => OpenFileAsyncInternal(filePath);

    protected abstract Task OpenFileAsyncInternal(VirtualFileSystemPath filePath);
  }
}
