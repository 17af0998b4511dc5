/*
 * Declares a solution-level RPC contract that checks whether a running document's text control
 * matches a project file, with a file-system path given as fallback.
 */
using System.Threading.Tasks;
using JetBrains.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd.Reflection;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.IDE
{
  [RdRpc]
  [BackendSolutionComponentInterface]
  public interface IVsEditorManagerFrontToBackInterop
  {
    Task<bool> TextControlMatchesProjectFileAsync(RunningDocumentId docid, IProjectFileSearchDescriptor projectFileSearchDescriptor, VirtualFileSystemPath fallbackFilePath);
  }
}
