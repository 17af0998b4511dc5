// Stand-in for the platform's reference of a project to an assembly, made from the description of the reference.
using JetBrains.ProjectModel.Update;

namespace JetBrains.ProjectModel
{
  public sealed class ProjectToAssemblyReference : IProjectToAssemblyReference
  {
    public ProjectToAssemblyReference(IProject ownerModule, IProjectReferenceDescriptor descriptor)
    {
      OwnerModule = ownerModule;
      Descriptor = descriptor;
    }

    public IProject OwnerModule { get; }

    public IProjectReferenceDescriptor Descriptor { get; }

    public string Name => Descriptor.Name;

    public IProject GetProject() => OwnerModule;

    public override string ToString() => Name;
  }
}
