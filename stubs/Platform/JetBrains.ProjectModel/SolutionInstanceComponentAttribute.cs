// Stand-in for the platform's mark of a component that the container of each open solution instance creates.
using System;

namespace JetBrains.ProjectModel
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class SolutionInstanceComponentAttribute : Attribute
  {
    public SolutionInstanceComponentAttribute()
    {
    }

    public SolutionInstanceComponentAttribute(JetBrains.Application.Parts.Instantiation instantiation)
    {
      Instantiation = instantiation;
    }

    /// <summary>Null for a component created with the container.</summary>
    public JetBrains.Application.Parts.Instantiation? Instantiation { get; }
  }
}
