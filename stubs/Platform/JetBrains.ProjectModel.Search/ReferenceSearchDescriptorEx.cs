// Stand-in for the platform's descriptors of a project's references: the owner project's descriptor and the name.
namespace JetBrains.ProjectModel.Search
{
  public static class ReferenceSearchDescriptorEx
  {
    public static IProjectToModuleReferenceSearchDescriptor ToProjectToModuleReferenceSearchDescriptor(this IProjectToModuleReference reference) =>
      reference is IProjectToProjectReference projectReference
        ? projectReference.ToProjectToProjectReferenceSearchDescriptor()
        : new ProjectToModuleReferenceSearchDescriptor(reference.OwnerModule.ToProjectSearchDescriptor(), reference.Name);

    public static IProjectToModuleReferenceSearchDescriptor ToProjectToAssemblyReferenceSearchDescriptor(this IProjectToAssemblyReference reference) =>
      new ProjectToModuleReferenceSearchDescriptor(reference.OwnerModule.ToProjectSearchDescriptor(), reference.Name);

    public static IProjectToProjectReferenceSearchDescriptor ToProjectToProjectReferenceSearchDescriptor(this IProjectToProjectReference reference) =>
      new ProjectToProjectReferenceSearchDescriptor(reference.OwnerModule.ToProjectSearchDescriptor(), reference.Name);
  }
}
