// Stand-in for the platform's mark of a solution's extension of the project model, which the extensions container lists.
using System;

namespace JetBrains.ProjectModel
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class SolutionProjectModelExtensionAttribute : Attribute
  {
  }
}
