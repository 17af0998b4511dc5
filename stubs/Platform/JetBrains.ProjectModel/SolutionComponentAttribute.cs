// Stand-in for the platform's mark of a component that lives as long as the open solution.
using System;

namespace JetBrains.ProjectModel
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class SolutionComponentAttribute : Attribute
  {
  }
}
