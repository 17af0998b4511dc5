/*
 * Holds usage counts from an owner project to each project it uses. The constructor seeds a zero
 * count for each module reference that resolves to a project, so referenced projects with no
 * usages still appear. Increment adds any other project on first use.
 */
using System.Collections.Generic;
using JetBrains.Metadata.Reader.API;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.CodeMetrics
{
  public class ProjectReferencesCoupling
  {
    private readonly IProject myOwner;
    private readonly Dictionary<IProject, int> myReferencesWeight;

    public ProjectReferencesCoupling(IProject owner)
    {
      this.myOwner = owner;
      this.myReferencesWeight = new Dictionary<IProject, int>();
      foreach (IProjectToModuleReference allModuleReference in owner.GetAllModuleReferences())
      {
        if (allModuleReference.ResolveResult() is IProject key)
          this.myReferencesWeight[key] = 0;
      }
    }

    /// <summary>
    /// Returns the live dictionary, so callers see later increments and can change it.
    /// </summary>
    public Dictionary<IProject, int> ReferencesWeight
    {
      get
      {
        return this.myReferencesWeight;
      }
    }

    public IProject Owner
    {
      get
      {
        return this.myOwner;
      }
    }

    public void Increment(IProject referencedProject)
    {
      if (!this.myReferencesWeight.ContainsKey(referencedProject))
        this.myReferencesWeight.Add(referencedProject, 0);
      // For example, B seeded at 0 and incremented twice reads 2, and a project C that was not
      // seeded reads 1 after one increment.
      this.myReferencesWeight[referencedProject] = this.myReferencesWeight[referencedProject] + 1;
    }
  }
}
