// Stand-in for the platform's mark of a feature part of the solution: a class that the solution's feature parts container makes.
using System;
using JetBrains.Application.Parts;

namespace JetBrains.ProjectModel
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class SolutionFeaturePartAttribute : PartAttribute
  {
    public SolutionFeaturePartAttribute()
    {
    }

    public SolutionFeaturePartAttribute(Instantiation instantiation)
    {
      Instantiation = instantiation;
    }

    /// <summary>Null for a part created with the container.</summary>
    public Instantiation? Instantiation { get; }
  }
}
