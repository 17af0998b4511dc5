/*
 * Declares a solution-level RPC contract that reports that a project file, identified by its
 * search descriptor, has been saved.
 */
using System.Threading.Tasks;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectDocuments
{
  [RdRpc]
  [BackendSolutionComponentInterface]
  public interface IVsDocumentOperationsWhidbeyFrontToBackInterop
  {
    Task OnProjectFileSavedAsync(IProjectFileSearchDescriptor projectFileSearchDescriptor);
  }
}
