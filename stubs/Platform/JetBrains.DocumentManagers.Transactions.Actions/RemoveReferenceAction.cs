// Stand-in for the platform's transaction action that removes a project's reference: it leaves the project's model when
// the action executes.
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;

namespace JetBrains.DocumentManagers.Transactions.Actions
{
  public class RemoveReferenceAction
  {
    public RemoveReferenceAction(IProjectToModuleReference referenceToRemove, IShellLocks locks, IModuleReferenceResolveManager moduleReferenceResolveManager)
    {
      ReferenceToRemove = referenceToRemove;
      Locks = locks;
    }

    public IProjectToModuleReference ReferenceToRemove { get; }
    protected IShellLocks Locks { get; }

    public virtual void Prepare()
    {
    }

    /// <summary>Takes the project's references of the name out of its model.</summary>
    public virtual void Execute()
    {
      if (ReferenceToRemove.OwnerModule is ProjectImpl project)
        foreach (var reference in project.References.Where(reference => reference.First.Name == ReferenceToRemove.Name).ToList())
          project.References.Remove(reference);
    }

    public virtual void Commit()
    {
    }
  }
}
