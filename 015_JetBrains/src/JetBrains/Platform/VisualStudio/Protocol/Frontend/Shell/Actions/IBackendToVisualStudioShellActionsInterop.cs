/*
 * Triggers three shell commands: close all, open a file by virtual path, and paste from the
 * clipboard, each completing as a Task with no result.
 */
using System.Threading.Tasks;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions
{
  [RdRpc]
  [FrontendShellComponentInterface]
  public interface IBackendToVisualStudioShellActionsInterop
  {
    Task ExecuteVsCloseAllAction();
    Task ExecuteVsFileOpen(VirtualFileSystemPath path);
    Task ExecuteClipboardPaste();
  }
}
