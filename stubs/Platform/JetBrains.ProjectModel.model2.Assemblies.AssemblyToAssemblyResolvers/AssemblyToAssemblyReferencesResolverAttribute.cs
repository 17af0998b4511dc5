// Stand-in for the project model's mark of a resolver of assemblies' references to assemblies, with its priority.
using System;

namespace JetBrains.ProjectModel.model2.Assemblies.AssemblyToAssemblyResolvers
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class AssemblyToAssemblyReferencesResolverAttribute : Attribute
  {
    public AssemblyToAssemblyReferencesResolverAttribute(double priority)
    {
      Priority = priority;
    }

    public double Priority { get; }
  }
}
