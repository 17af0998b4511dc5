/*
 * Commits an added assembly reference by forwarding it to the editor interop rather than editing
 * the project itself. The interop receives a descriptor of the reference and the assembly's full
 * path. All constructor arguments except the interop go to the base action, which supplies
 * AddedReference and FullPathToReferencedAssembly when Commit runs.
 */
namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  using JetBrains.Application.Threading;
  using JetBrains.Diagnostics;
  using JetBrains.DocumentManagers.Transactions.Actions;
  using Platform.VisualStudio.Protocol.BackToFront.ProjectModel;
  using JetBrains.ProjectModel;
  using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
  using JetBrains.ProjectModel.Search;
  using JetBrains.Util;
  using JetBrains.Util.Dotnet.TargetFrameworkIds;

  public class VsAddReferenceAction2 : AddReferenceAction2
  {
    private readonly IVsProjectModelEditorInterop myProjectModelEditorInterop;

    public VsAddReferenceAction2(IProject project, FileSystemPath fullPathToReferencedAssembly, IShellLocks locks, IModuleReferenceResolveManager moduleReferenceResolveManager,
        TargetFrameworkId targetFrameworkId, IVsProjectModelEditorInterop projectModelEditorInterop)
        : base(project, fullPathToReferencedAssembly, targetFrameworkId, locks, moduleReferenceResolveManager)
    {
      myProjectModelEditorInterop = projectModelEditorInterop;
    }

    public override void Commit()
    {
      var projectToAssemblyReference = AddedReference as IProjectToAssemblyReference;
      // Commit needs AddedReference to be an assembly reference. Any other kind of reference, or
      // null, fails this assertion before the interop is called.
      Assertion.NotNull(projectToAssemblyReference, "AddedReference as IProjectToAssemblyReference != null");
      myProjectModelEditorInterop.AddAssemblyReference(projectToAssemblyReference.ToProjectToAssemblyReferenceDescriptor(), FullPathToReferencedAssembly);
    }
  }
}
