// Stand-in for the platform's transaction action that adds a project's reference to an assembly by the path of its
// file: the reference enters the project's model when the action executes.
using JetBrains.Application.Threading;
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.DocumentManagers.Transactions.Actions
{
  public class AddReferenceAction2
  {
    public AddReferenceAction2(IProject project, VirtualFileSystemPath fullPathToReferencedAssembly, TargetFrameworkId targetFrameworkId, IShellLocks locks,
      IModuleReferenceResolveManager moduleReferenceResolveManager)
    {
      Project = project;
      FullPathToReferencedAssembly = fullPathToReferencedAssembly;
      TargetFrameworkId = targetFrameworkId;
      Locks = locks;
    }

    public IProject Project { get; }
    public VirtualFileSystemPath FullPathToReferencedAssembly { get; }
    public TargetFrameworkId TargetFrameworkId { get; }
    protected IShellLocks Locks { get; }

    /// <summary>The reference that the action added; null before it executes.</summary>
    public IProjectToModuleReference AddedReference { get; private set; }

    public virtual void Prepare()
    {
    }

    /// <summary>Adds the reference, named by the assembly's file, to the project's model (for all its target frameworks, as
    /// the stand-ins' projects name none).</summary>
    public virtual void Execute()
    {
      var descriptor = new ProjectToAssemblyReferenceDescriptor(null,
        new AssemblyNameInfo(FullPathToReferencedAssembly.NameWithoutExtension, null), FullPathToReferencedAssembly.ToNativeFileSystemPath());
      AddedReference = new ProjectToAssemblyReference(Project, descriptor);
      (Project as ProjectImpl)?.References.Add(Pair.Of((IProjectReferenceDescriptor) descriptor, (IProjectReferenceProperties) null));
    }

    public virtual void Commit()
    {
    }
  }
}
