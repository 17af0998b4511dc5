// Stand-in for the platform's mark of a component that the container of each open solution instance creates.
using System;

namespace JetBrains.ProjectModel
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class SolutionInstanceComponentAttribute : Attribute
  {
  }
}
