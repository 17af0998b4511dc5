// Stand-in for the platform's mark of a component that lives as long as the open solution.
using System;
using JetBrains.Application.Parts;

namespace JetBrains.ProjectModel
{
  [AttributeUsage(AttributeTargets.Class)]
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
