// Stand-in for the platform's mark of a class that defines a kind of a project's file.
using System;

namespace JetBrains.ProjectModel
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ProjectFileTypeDefinitionAttribute : Attribute
  {
  }
}
