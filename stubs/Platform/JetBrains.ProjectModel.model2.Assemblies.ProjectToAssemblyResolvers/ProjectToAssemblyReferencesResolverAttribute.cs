// Stand-in for the project model's mark of a resolver of projects' references to assemblies, with its priority.
using System;

namespace JetBrains.ProjectModel.model2.Assemblies.ProjectToAssemblyResolvers
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ProjectToAssemblyReferencesResolverAttribute : Attribute
  {
    public ProjectToAssemblyReferencesResolverAttribute(double priority)
    {
      Priority = priority;
    }

    public double Priority { get; }
  }
}
