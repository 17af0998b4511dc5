/*
 * Commits an added reference to Visual Studio through the editor interop. If the referenced module
 * is an assembly, a file location is resolved and an assembly reference is sent. Any other module
 * is treated as a project, and a project-to-project reference is sent.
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
  public class VsAddReferenceAction : AddReferenceAction
  {
    private readonly IVsProjectModelEditorInterop myProjectModelEditorInterop;

    public VsAddReferenceAction(IProject project, IModule moduleToReference,
      IShellLocks locks,
      IModuleReferenceResolveManager moduleReferenceResolveManager,
      TargetFrameworkId targetFrameworkId, IVsProjectModelEditorInterop projectModelEditorInterop)
      : base(project, moduleToReference, targetFrameworkId, locks, moduleReferenceResolveManager)
    {
      myProjectModelEditorInterop = projectModelEditorInterop;
    }

    public override void Commit()
    {
      var assembly = ModuleToReference as IAssembly;
      if (assembly != null)
      {
        // NotNull asserts that an assembly module produced an assembly reference, so a mismatched
        // reference type fails here.
        var projectToAssemblyReference = (AddedReference as IProjectToAssemblyReference)
          .NotNull("AddedReference as IProjectToAssemblyReference");
        // The helper's guessed location is preferred, and the assembly's physical path is used
        // only when the guess is null.
        var location = AssemblyReferencesHelper.GetInstance(assembly.GetSolution())
          .GuessBestAssemblyToAddLocation(Project, assembly);
        if (location == null)
        {
          location = assembly.Location?.AssemblyPhysicalPath;
          // Fails only when the path is missing and the assembly has no files; an empty path with
          // files present still goes on to the interop.
          if (location.IsNullOrEmpty() && assembly.GetFiles().Count == 0)
          {
            // Records the assembly name as sensitive assertion data and returns without sending
            // any reference.
            AssertionWithSensitiveData.Fail("Attempted to add a reference to assembly with no files", Pair.Of("AssemblyName", (object) assembly.AssemblyName));
            return;
          }
        }
        myProjectModelEditorInterop.AddAssemblyReference(projectToAssemblyReference.ToProjectToAssemblyReferenceSearchDescriptor(), location);
      }
      else
      {
        // Any module that is not an assembly must have produced a project reference, or NotNull
        // asserts here.
        var projectToProjectReference = (AddedReference as IProjectToProjectReference)
          .NotNull("AddedReference as IProjectToProjectReference");
        myProjectModelEditorInterop.AddProjectReference(projectToProjectReference.ToProjectToProjectReferenceSearchDescriptor());
      }
    }
  }
}
