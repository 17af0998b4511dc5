// Stand-in for the platform's references of a project to modules (those that the stand-ins' project model gave it: to
// a project of the solution by GUID, to an assembly file, or to another module) and what they resolve to.
using System.Collections.Generic;
using System.Linq;
using JetBrains.ProjectModel.Assemblies.Impl;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.ProjectModel.Update;

namespace JetBrains.ProjectModel
{
  public static class ProjectModuleReferencesEx
  {
    public static IList<IProjectToModuleReference> GetAllModuleReferences(this IProject project) =>
      ((project as ProjectImpl)?.References ?? Enumerable.Empty<JetBrains.Util.Pair<IProjectReferenceDescriptor, Properties.IProjectReferenceProperties>>())
      .Select(reference => reference.First is ProjectToProjectReferenceByGuidDescriptor ? new ProjectToProjectReference(project, reference.First)
        : reference.First is ProjectToAssemblyReferenceDescriptor ? new ProjectToAssemblyReference(project, reference.First)
        : (IProjectToModuleReference) new ProjectToModuleReference(reference.First, project))
      .ToList();

    /// <summary>The project of the solution that the reference names; null for none.</summary>
    public static IProject ResolveResult(this IProjectToProjectReference reference) =>
      (reference as ProjectToProjectReference)?.Descriptor is ProjectToProjectReferenceByGuidDescriptor descriptor
        ? reference.OwnerModule?.GetSolution()?.GetAllProjects().FirstOrDefault(project => project.Guid == descriptor.ProjectGuid)
        : null;

    /// <summary>The assembly of the file that the reference names, as the solution's assembly factory gives it; null for
    /// a reference of no file or a solution without the factory.</summary>
    public static IModule ResolveResult(this IProjectToAssemblyReference reference) =>
      (reference as ProjectToAssemblyReference)?.Descriptor.Location is JetBrains.Util.FileSystemPath location && !location.IsEmpty
        ? reference.OwnerModule?.GetSolution()?.TryGetComponent<AssemblyFactory>()?.GetOrCreateAssemblyFile(location.ToAssemblyLocation()).Assembly
        : null;

    /// <summary>What a reference to a project or to an assembly file resolves to; null for any other reference.</summary>
    public static IModule ResolveResult(this IProjectToModuleReference reference) =>
      reference is IProjectToProjectReference toProject ? toProject.ResolveResult()
        : reference is IProjectToAssemblyReference toAssembly ? toAssembly.ResolveResult()
        : null;
  }
}
