// Stand-in for the platform's mark of a component that lives as long as the open solution (a class, or a static method
// that the container calls once).
using System;
using JetBrains.Application.Parts;

namespace JetBrains.ProjectModel
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
  public sealed class SolutionComponentAttribute : Attribute
  {
    public SolutionComponentAttribute()
    {
    }

    public SolutionComponentAttribute(Instantiation instantiation)
    {
      Instantiation = instantiation;
    }

    /// <summary>Null for a component created with the container.</summary>
    public Instantiation? Instantiation { get; }
  }
}
