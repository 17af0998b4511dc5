// Stand-in for the platform's transaction action that adds a project's reference to a module (another project, an
// assembly): the reference enters the project's model when the action executes.
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.DocumentManagers.Transactions.Actions
{
  public class AddReferenceAction
  {
    public AddReferenceAction(IProject project, IModule moduleToReference, TargetFrameworkId targetFrameworkId, IShellLocks locks,
      IModuleReferenceResolveManager moduleReferenceResolveManager)
    {
      Project = project;
      ModuleToReference = moduleToReference;
      TargetFrameworkId = targetFrameworkId;
      Locks = locks;
    }

    public IProject Project { get; }
    public IModule ModuleToReference { get; }
    public TargetFrameworkId TargetFrameworkId { get; }
    protected IShellLocks Locks { get; }

    /// <summary>The reference that the action added; null before it executes.</summary>
    public IProjectToModuleReference AddedReference { get; private set; }

    public virtual void Prepare()
    {
    }

    /// <summary>Adds the reference to the project's model (for all its target frameworks, as the stand-ins' projects name
    /// none).</summary>
    public virtual void Execute()
    {
      if (ModuleToReference is IProject target)
      {
        var descriptor = new ProjectToProjectReferenceByGuidDescriptor(null, target.Name, target.Guid, target.ProjectFileLocation.ToNativeFileSystemPath());
        AddedReference = new ProjectToProjectReference(Project, descriptor);
        Add(descriptor);
      }
      else if (ModuleToReference is IAssembly assembly)
      {
        var descriptor = new ProjectToAssemblyReferenceDescriptor(null, assembly.AssemblyName,
          assembly.Location?.AssemblyPhysicalPath?.ToNativeFileSystemPath());
        AddedReference = new ProjectToAssemblyReference(Project, descriptor);
        Add(descriptor);
      }
    }

    private void Add(IProjectReferenceDescriptor descriptor) =>
      (Project as ProjectImpl)?.References.Add(Pair.Of(descriptor, (IProjectReferenceProperties) null));

    public virtual void Commit()
    {
    }
  }
}
