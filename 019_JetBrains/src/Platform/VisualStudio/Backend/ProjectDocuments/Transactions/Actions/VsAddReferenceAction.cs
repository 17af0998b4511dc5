/*
 * Adds a reference from a project to an assembly or to another module, and reports it to the
 * Visual Studio project model editor interop. Commit branches on the referenced module: an
 * assembly goes through AddAssemblyReference with a file path, and anything else is treated as a
 * project-to-project reference. Both branches assert that AddedReference has the matching
 * reference type.
 */
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using Platform.VisualStudio.Protocol.BackToFront.ProjectModel;

namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class VsAddReferenceAction : AddReferenceAction
  {
    private readonly IVsProjectModelEditorInterop myProjectModelEditorInterop;

    public VsAddReferenceAction(IProject project, IModule moduleToReference, IShellLocks locks,
      IModuleReferenceResolveManager moduleReferenceResolveManager, TargetFrameworkId targetFrameworkId,
      IVsProjectModelEditorInterop projectModelEditorInterop)
      : base(project, moduleToReference, targetFrameworkId, locks, moduleReferenceResolveManager)
    {
      this.myProjectModelEditorInterop = projectModelEditorInterop;
    }

    public override void Commit()
    {
      // The branch depends on ModuleToReference. Any module that is not an IAssembly must have
      // produced an IProjectToProjectReference.
      if (this.ModuleToReference is IAssembly moduleToReference)
      {
        IProjectToAssemblyReference projectToAssemblyReference = this.AddedReference as IProjectToAssemblyReference;
        Assertion.NotNull(projectToAssemblyReference, "AddedReference as IProjectToAssemblyReference != null");
        // The path first comes from the helper's best guess for this project. A null guess falls
        // back to the assembly's own files.
        FileSystemPath fileSystemPath = AssemblyReferencesHelper.GetInstance(moduleToReference.GetSolution()).GuessBestAssemblyToAddLocation(this.Project, moduleToReference);
        if (fileSystemPath == (FileSystemPath) null)
        {
          IAssemblyFile[] array = moduleToReference.GetFiles().ToArray<IAssemblyFile>();
          // With no guess and no files there is no path to pass, so the failure is reported with
          // the assembly name and the interop is not called.
          if (array.Length == 0)
          {
            AssertionWithSensitiveData.Fail("Attempted to add a reference to assembly with no files",
              Pair.Of<string, object>("AssemblyName", (object) moduleToReference.AssemblyName));
            return;
          }
          // When there are several files, the first in the order GetFiles returns them is used.
          // For example, with two files, the first one's location is passed.
          fileSystemPath = array[0].Location;
        }
        this.myProjectModelEditorInterop.AddAssemblyReference(projectToAssemblyReference.ToProjectToAssemblyReferenceDescriptor(), fileSystemPath);
      }
      else
      {
        // Assertion.NotNull returns the value it checks, so the cast result is used directly.
        IProjectToProjectReference referenceToReference = Assertion.NotNull<IProjectToProjectReference>(this.AddedReference as IProjectToProjectReference, "AddedReference as IProjectToProjectReference != null");
        this.myProjectModelEditorInterop.AddProjectReference(referenceToReference.ToProjectToProjectReferenceDescriptor());
      }
    }
  }
}
