// Stand-in for the platform's mark of a component of the projects host, made with the host's container when the
// solution's loader arguments are made.
using System;
using JetBrains.Application.Parts;

namespace JetBrains.ProjectModel.ProjectsHost
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ProjectsHostComponentAttribute : Attribute
  {
    public ProjectsHostComponentAttribute(Instantiation instantiation)
    {
      Instantiation = instantiation;
    }

    public Instantiation Instantiation { get; }
  }
}
