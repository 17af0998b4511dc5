/*
 * Shell-level editor manager that opens a file by asking the Visual Studio frontend to run its
 * file-open action through the actions interop.
 */
using System.Threading.Tasks;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.IDE;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions;
using JetBrains.Util;


namespace JetBrains.Platform.VisualStudio.Backend.IDE
{
  [ShellComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  public class VsShellEditorManager : ShellEditorManager
  {
    private readonly IBackendToVisualStudioShellActionsInterop myActionsInterop;

    public VsShellEditorManager(Lifetime lifetime, IShellLocks shellLocks, IBackendToVisualStudioShellActionsInterop interop)
      : base(lifetime, shellLocks)
    {
      myActionsInterop = interop;
    }

    protected override Task OpenFileAsyncInternal(VirtualFileSystemPath filePath)
    {
      // Returns the interop's task directly, so callers observe its completion and any failure
      // unchanged.
      return myActionsInterop.ExecuteVsFileOpen(filePath);
    }
  }
}
