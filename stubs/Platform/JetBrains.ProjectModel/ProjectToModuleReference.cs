// Stand-in for the platform's reference of a project to a module, made from the description of the reference.
using JetBrains.ProjectModel.Update;

namespace JetBrains.ProjectModel
{
  public sealed class ProjectToModuleReference : IProjectToModuleReference
  {
    public ProjectToModuleReference(IProjectReferenceDescriptor descriptor)
    {
      Descriptor = descriptor;
    }

    /// <summary>The reference that the project holds.</summary>
    public ProjectToModuleReference(IProjectReferenceDescriptor descriptor, IProject ownerModule) : this(descriptor)
    {
      OwnerModule = ownerModule;
    }

    public IProjectReferenceDescriptor Descriptor { get; }

    public IProject OwnerModule { get; }

    public string Name => Descriptor.Name;

    public IProject GetProject() => OwnerModule;

    public override string ToString() => Name;
  }
}
