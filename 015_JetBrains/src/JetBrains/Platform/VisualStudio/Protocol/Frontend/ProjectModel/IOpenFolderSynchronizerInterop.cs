/*
 * Defines one shell-level call that renames the node at oldPath to newName and reports success
 * asynchronously as a bool.
 */
using System.Threading.Tasks;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel
{
  [RdRpc]
  [FrontendShellComponentInterface]
  public interface IOpenFolderSynchronizerInterop
  {
    Task<bool> RenameNodeAsync(FileSystemPath oldPath, string newName);
  }
}
