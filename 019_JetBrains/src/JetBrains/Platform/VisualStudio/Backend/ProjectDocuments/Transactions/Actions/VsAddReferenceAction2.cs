/*
 * Commits an assembly reference given by full path to Visual Studio. The added reference is sent
 * with the path the action was created with, and no location lookup is done.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectDocuments;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class VsAddReferenceAction2 : AddReferenceAction2
  {
    private readonly IVsProjectModelEditorInterop myProjectModelEditorInterop;

    public VsAddReferenceAction2(IProject project, VirtualFileSystemPath fullPathToReferencedAssembly, IShellLocks locks, IModuleReferenceResolveManager moduleReferenceResolveManager, TargetFrameworkId targetFrameworkId, IVsProjectModelEditorInterop projectModelEditorInterop) : base(project, fullPathToReferencedAssembly, targetFrameworkId, locks, moduleReferenceResolveManager)
    {
      myProjectModelEditorInterop = projectModelEditorInterop;
    }

    public override void Commit()
    {
      // NotNull asserts that the added reference is an assembly reference before its descriptor is
      // built.
      var addedAssemblyReference = (AddedReference as IProjectToAssemblyReference)
        .NotNull("AddedReference as IProjectToAssemblyReference");
      // The path passed to the constructor is sent as is, so no lookup or fallback step happens
      // here.
      myProjectModelEditorInterop.AddAssemblyReference(addedAssemblyReference.ToProjectToAssemblyReferenceSearchDescriptor(), FullPathToReferencedAssembly);
    }
  }
}
