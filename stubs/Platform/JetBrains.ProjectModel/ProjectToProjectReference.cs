// Stand-in for the platform's reference of a project to another project, made from the description of the reference.
using JetBrains.ProjectModel.Update;

namespace JetBrains.ProjectModel
{
  public sealed class ProjectToProjectReference : IProjectToProjectReference
  {
    public ProjectToProjectReference(IProject ownerModule, IProjectReferenceDescriptor descriptor)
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
