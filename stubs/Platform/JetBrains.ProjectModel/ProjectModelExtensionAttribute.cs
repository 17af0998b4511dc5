// Stand-in for the platform's mark of a project model extension, a part that ProjectModelExtensionsContainer creates.
using System;

namespace JetBrains.ProjectModel
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ProjectModelExtensionAttribute : Attribute
  {
  }
}
