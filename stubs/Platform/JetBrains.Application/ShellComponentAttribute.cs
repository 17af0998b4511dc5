// Stand-in for the platform's mark of a component that lives as long as the application; by default it is created
// with the container. A tool window's descriptor is one too (its mark derives from this one).
using System;
using JetBrains.Application.Parts;

namespace JetBrains.Application
{
  [AttributeUsage(AttributeTargets.Class)]
  public class ShellComponentAttribute : Attribute
  {
    public ShellComponentAttribute()
    {
    }

    public ShellComponentAttribute(Instantiation instantiation)
    {
      Instantiation = instantiation;
    }

    /// <summary>Null for a component created with the container.</summary>
    public Instantiation? Instantiation { get; }

    /// <summary>What the process must have for the component to be created there.</summary>
    public InstantiationRequirement Requirement { get; set; }
  }
}
