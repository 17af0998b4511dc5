/*
 * Receives the frontend's notice that a project file was saved and passes it to
 * VsDocumentOperationsWhidbey.OnProjectFileSavedAsync, returning that task unchanged.
 */
using System.Threading.Tasks;
using JetBrains.Application.Parts;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectDocuments;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments
{
  [RdExt, SolutionComponent(Instantiation.ContainerSyncAnyThreadUnsafe)]
  public class VsDocumentOperationsWhidbeyFrontToBackInterop : RdExtReflectionBindableBase, IVsDocumentOperationsWhidbeyFrontToBackInterop
  {
    private readonly VsDocumentOperationsWhidbey myVSDocumentOperationsWhidbey;

    public VsDocumentOperationsWhidbeyFrontToBackInterop(Lifetime lifetime,
      RdShell rdShell,
      VsDocumentOperationsWhidbey vsDocumentOperationsWhidbey)
    {
      myVSDocumentOperationsWhidbey = vsDocumentOperationsWhidbey;
      // The target is stored before binding to the protocol for the lifetime.
      rdShell.InitBind(this, lifetime);
    }

    public Task OnProjectFileSavedAsync(IProjectFileSearchDescriptor projectFileSearchDescriptor)
    {
      return myVSDocumentOperationsWhidbey.OnProjectFileSavedAsync(projectFileSearchDescriptor);
    }
  }
}
